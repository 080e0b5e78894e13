/*
 * Builds its own objects after EngineHost.Reset, without loading the scene, to test the prefab
 * dispenser's point generation, height sampling and placement. It also tests the file-open
 * samples, fed through redirected console input, and the follower and pollen-seeking bee moving
 * between placed points. Objects are often created inactive and given private fields through
 * EngineHost.SetField before activation, so their start-up code finds those fields filled.
 * ConsoleInput and Sample keep each test's console redirection and engine reset scoped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The prefab dispenser, the file browser samples and the followers, placed by the test.</summary>
public class ToolTests : GameTest
{
    [Fact]
    public void DispenserScattersWeightedPrefabsOverSpacedPointsAtTheHeightMapsHeight()
    {
        EngineHost.Reset();
        var prefabs = new GameObject("Prefabs");
        // The template objects sit under an inactive parent, so they stay inactive in the scene.
        prefabs.SetActive(false);
        var rock = new GameObject("Rock");
        rock.transform.SetParent(prefabs.transform);
        var tree = new GameObject("Tree");
        tree.transform.SetParent(prefabs.transform);
        var heightMap = new Texture2D(4, 4);
        // Every pixel carries red 0.5, so all sampled heights are equal and the expected y of 2.5
        // applies to every point.
        for (int x = 0; x < 4; x++) for (int y = 0; y < 4; y++) heightMap.SetPixel(x, y, new Color(0.5f, 0, 0));
        var dispenser = new GameObject("Dispenser").AddComponent<PrefabDispenser>();
        dispenser.container = new GameObject("Container").transform;
        // A pre-existing child named Old lets the count check below confirm that the container
        // holds only newly dispensed objects after PlacePrefabs.
        new GameObject("Old").transform.SetParent(dispenser.container);
        dispenser.HeightMap = heightMap;
        dispenser.regionSize = new Vector2(10, 10);
        // A probability of 0 for the rock and 1 for the tree makes every placed object a tree, as
        // the name check requires.
        dispenser.prefabDispenserInfos.Add(new PrefabDispenserInfo { Prefab = rock, ProbabilityOfSpawn = 0 });
        dispenser.prefabDispenserInfos.Add(new PrefabDispenserInfo { Prefab = tree, ProbabilityOfSpawn = 1, MaxPosition = new Vector3(0, 1, 0), MinScale = Vector3.one, MaxScale = Vector3.one * 2 });

        // OnValidate is invoked by message, as the editor would, to fill the points list before
        // placement.
        dispenser.SendMessage("OnValidate");
        var points = Field<List<Vector3>>(dispenser, "points");
        Assert.True(points.Count > 10);
        Assert.All(points, p => Assert.Equal(2.5f, p.y, 4));
        Assert.All(points, p => Assert.InRange(p.x, 0, 10));
        // Every pair of distinct points must be at least 1 unit apart, within a 1e-4 tolerance.
        Assert.All(points, p => Assert.True(points.All(q => q == p || (q - p).magnitude >= 1 - 1e-4f)));

        dispenser.PlacePrefabs();
        var placed = Enumerable.Range(0, dispenser.container.childCount).Select(dispenser.container.GetChild).ToList();
        Assert.Equal(points.Count, placed.Count);
        Assert.All(placed, t => Assert.StartsWith("Tree(Clone)(dispensed", t.name));
        Assert.All(placed, t => Assert.InRange(t.localScale.x, 1, 2));
        // Zip pairs children with points in order, so placement is expected to follow the points'
        // order, each object raised by 0 to 1 as allowed by MaxPosition's y.
        Assert.All(placed.Zip(points, (t, p) => t.position.y - p.y), dy => Assert.InRange(dy, 0, 1));

        // Red rising with x: the far edge takes the last column's height.
        dispenser.HeightMap = new Texture2D(8, 8);
        // Red x/7 across 8 columns runs from 0 at the first column to 1 at the last; with Min 1
        // and Max 6, x = 0 gives 1 and x = 9.9 of the 10-unit region gives 6.
        for (int x = 0; x < 8; x++) for (int y = 0; y < 8; y++) dispenser.HeightMap.SetPixel(x, y, new Color(x / 7f, 0, 0));
        dispenser.Min = 1; dispenser.Max = 6;
        Assert.Equal(1, dispenser.GetHeightAt(new Vector2(0, 5)), 4);
        Assert.Equal(6, dispenser.GetHeightAt(new Vector2(9.9f, 5)), 4);
    }

    /// <summary>
    /// Swaps Console.In for a string reader and restores the previous reader on Dispose, so each
    /// using block limits the redirected input to one click.
    /// </summary>
    sealed class ConsoleInput : IDisposable
    {
        readonly TextReader _previous = Console.In;
        public ConsoleInput(string text) { Console.SetIn(new StringReader(text)); }
        public void Dispose() { Console.SetIn(_previous); }
    }

    /// <summary>
    /// Resets the engine, adds the sample to a RectTransform object, and returns it after one short
    /// Run; the Button is looked up right after AddComponent, so it is expected on the same object
    /// by then.
    /// </summary>
    static T Sample<T>(out Button button) where T : Component
    {
        EngineHost.Reset();
        var go = new GameObject("Sample", typeof(RectTransform));
        var sample = go.AddComponent<T>();
        button = go.GetComponent<Button>();
        Run(0.05f);
        return sample;
    }

    [Fact]
    public void OpenFileSamplesShowTheChosenTextAndImage()
    {
        // A unique temp folder keeps repeated or parallel runs from sharing files.
        string folder = Path.Combine(Path.GetTempPath(), "samples-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "note.txt"), "Hello");
        // System.Drawing writes a 3 by 2 PNG, and those dimensions are checked after loading.
        using (var bitmap = new System.Drawing.Bitmap(3, 2)) bitmap.Save(Path.Combine(folder, "picture.png"), System.Drawing.Imaging.ImageFormat.Png);

        var text = Sample<CanvasSampleOpenFileText>(out var textButton);
        text.output = new GameObject("Output", typeof(RectTransform)).AddComponent<Text>();
        using (new ConsoleInput(Path.Combine(folder, "note.txt") + "\n")) textButton.onClick.Invoke();
        Run(0.05f);
        Assert.Equal("Hello", text.output.text);
        // An empty line as input must leave the previously loaded text unchanged.
        using (new ConsoleInput("\n")) textButton.onClick.Invoke();
        Run(0.05f);
        Assert.Equal("Hello", text.output.text);

        var image = Sample<CanvasSampleOpenFileImage>(out var imageButton);
        image.output = new GameObject("Output", typeof(RectTransform)).AddComponent<RawImage>();
        using (new ConsoleInput(Path.Combine(folder, "picture.png") + "\n")) imageButton.onClick.Invoke();
        Run(0.05f);
        Assert.Equal(3, image.output.texture.width);
        Assert.Equal(2, image.output.texture.height);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void FollowerMovesAtItsSpeedAndReportsEachArrivalOnce()
    {
        EngineHost.Reset();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(2, 0, 0);
        var follower = new GameObject("Follower").AddComponent<Follower>();
        follower.ObjectToFollow = target;
        follower.Speed = 1;
        int arrivals = 0;
        follower.OnDestinationReached.AddListener(() => arrivals++);

        // At speed 1 toward a target 2 units away, one second puts the follower near x = 1, and
        // another 1.2 s reaches the target with one arrival.
        Run(1);
        Assert.InRange(follower.transform.position.x, 0.95f, 1.05f);
        Run(1.2f);
        Assert.Equal(1, arrivals);
        // Moving the target 0.5 units starts a new trip, and its arrival is reported once more.
        target.transform.position = new Vector3(2, 0.5f, 0);
        Run(1);
        Assert.Equal(2, arrivals);
        AssertNear(target.transform.position, follower.transform.position);
    }

    [Fact]
    public void PollenSeekerBeeFetchesThePollenIntoTheHive()
    {
        EngineHost.Reset();
        GameObject Point(string name, float x) { var go = new GameObject(name); go.transform.position = new Vector3(x, 0, 0); return go; }
        var hive = Point("Hive", -0.1f);
        var entrance = Point("Entrance", 0.2f);
        var pollen = Point("Pollen", 0.9f);
        pollen.AddComponent<Follower>();
        var bee = new GameObject("Bee");
        bee.SetActive(false);
        var seeker = bee.AddComponent<PollenSeekerBee>();
        var followPoint = new GameObject("Follow Point");
        followPoint.transform.SetParent(bee.transform);
        // followPoint is assigned while the bee is inactive, so it is in place when the bee first
        // runs.
        EngineHost.SetField(seeker, "followPoint", followPoint);
        seeker.Hive = hive; seeker.HiveEntrance = entrance; seeker.Pollen = pollen;
        bee.SetActive(true);

        // After 2.2 s the pollen is expected to follow the bee's follow point; 3 s later both bee
        // and pollen are destroyed and no exception has been logged.
        Run(2.2f);
        Assert.Equal(followPoint, pollen.GetComponent<Follower>().ObjectToFollow);
        Run(3);
        Assert.False(bee);
        Assert.False(pollen);
        Assert.False(Logged("Exception", ""));
    }
}
