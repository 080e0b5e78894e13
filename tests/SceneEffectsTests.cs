/*
 * Loads the scene and drives it with key presses, shared flags and Run calls, then reads
 * transforms, component states, material properties and event counts. The tests cover recentering,
 * the motion indicator, per-frame material effects, the logo animation, the drop's pause-aware
 * countdown and the particle explosion's sequence. The explosion test builds its own object after
 * EngineHost.Reset instead of loading the scene. Many assertions depend on elapsed time, so the
 * durations given to Run and Thread.Sleep are picked to land on either side of the thresholds
 * under test.
 */
using System.Linq;
using SolviraDevelopment.PlatformPackage.MotionVR;
using UnityEngine;
using Xunit;

/// <summary>Recentering, what needs the motion platform, and the scene's effects.</summary>
public class SceneEffectsTests : GameTest
{
    [Fact]
    public void RecenterTurnsAndMovesTheRigSoTheCameraFacesForwardOverTheOrigin()
    {
        StartScene();
        var camera = GameObject.Find("Main Camera").transform;
        // The camera is turned 30 degrees and offset in x and z, so recentering has both a
        // rotation and a translation to undo, while the height of 1.6 is expected to stay.
        camera.localRotation = Quaternion.Euler(0, 30, 0);
        camera.localPosition = new Vector3(0.5f, 1.6f, 0.2f);

        Press("c");

        AssertNear(new Vector3(0, 1.6f, 0), camera.position);
        AssertNear(Vector3.forward, camera.forward);

        // A new yaw followed by the gamepad button shows that recentering works again from a
        // different angle and is bound to joystick button 7 as well as the c key.
        camera.localRotation = Quaternion.Euler(0, -45, 0);
        Press("joystick button 7");
        AssertNear(Vector3.forward, camera.forward);
    }

    [Fact]
    public void MotionIndicatorShowsOnlyWhileTheMotionPlatformIsActive()
    {
        StartScene();
        // Single requires exactly one object in the component's list, so a second indicator added
        // to the scene would fail this test.
        var indicator = Field<System.Collections.Generic.List<GameObject>>(Find<ActiveIfMotion>(), "_goToEnableIfMotion").Single();
        Assert.False(indicator.activeSelf);
        MotionVR_Manager.instance.isActive = true;
        // The indicator is checked only after a short Run, so it is allowed to update on the next
        // frame rather than at once.
        Run(0.05f);
        Assert.True(indicator.activeSelf);
        MotionVR_Manager.instance.isActive = false;
        Run(0.05f);
        Assert.False(indicator.activeSelf);
    }

    [Fact]
    public void EffectsSetTheirMaterialValuesEachFrame()
    {
        StartScene();
        var jar = GameObject.Find("Honey Jar");
        jar.GetComponent<Honey>().Percentage = 0.5f;
        // One second of play lets every effect write its values, and the time-based checks below
        // compare against Time.time read after this Run.
        Run(1);
        var cap = GameObject.Find("Honey Cap").transform;
        // The cap's clipping plane w is expected to be its negated world height, so a cap at y =
        // 0.4 gives w = -0.4.
        Assert.Equal(-cap.position.y, cap.GetComponent<ClippingPlane>().material.GetVector("_Plane").w, 4);
        // Dissolve follows sin(t)/2 + 0.5, which stays between 0 and 1 and equals 0.5 at t = 0.
        Assert.Equal(Mathf.Sin(Time.time) / 2 + 0.5f, GameObject.Find("Center").GetComponent<Renderer>().material.GetFloat("_DissolveAmount"), 4);
        Assert.Equal(1.6f, GameObject.Find("Ground").GetComponent<Renderer>().material.GetVector("_Camera").y, 4);
        Assert.Equal(Time.time, GameObject.Find("Water").GetComponent<Renderer>().materials[0].GetTextureOffset("_MainTex").x, 3);
        Assert.Equal(DepthTextureMode.Depth, GameObject.Find("Main Camera").GetComponent<Camera>().depthTextureMode);

        // These material instances are kept before the move so the test can check afterwards that
        // they were destroyed.
        var fogMaterial = GameObject.Find("Ground").GetComponent<Renderer>().material;
        var honeyMaterial = jar.GetComponent<MeshRenderer>().material;
        jar.transform.position = new Vector3(2, 1, 0);
        Run(0.05f);
        // With the jar moved to y = 1, the expected w is -1.5, so the honey plane follows the
        // jar's new height within one short Run.
        Assert.Equal(-1 - 0.5f, jar.GetComponent<MeshRenderer>().material.GetVector("_Plane").w, 4);
        // Assert.False on a Unity object uses its bool conversion, which is false once the object
        // is destroyed.
        Assert.False(fogMaterial);
        Assert.False(honeyMaterial);
    }

    [Fact]
    public void LogoGrowsOverThreeSecondsThenBreathes()
    {
        StartScene();
        var logo = GameObject.Find("Logo").transform;
        Assert.True(logo.localScale.x < 0.01f);
        // Real-time sleeps are used instead of Run, so growth is expected to follow wall-clock
        // time: about halfway after 1.5 s (scale 0.3 to 0.8) and nearly full after 3.5 s.
        System.Threading.Thread.Sleep(1500);
        Run(0.05f);
        Assert.InRange(logo.localScale.x, 0.3f, 0.8f);
        System.Threading.Thread.Sleep(2000);
        Run(0.05f);
        Assert.InRange(logo.localScale.x, 0.95f, 1f);
    }

    [Fact]
    public void DropFromThePrefabShowsOneFlowerAndCountsDownOnlyWhileNotPaused()
    {
        StartScene();
        // Variables.GamePaused is static and shared across tests, so it is set explicitly here
        // rather than left to a previous test.
        Variables.GamePaused = false;
        var drop = Object.Instantiate(Field<Drop>(Find<Spawner>(), "_dropPrefab"), new Vector3(5, 5, 0), Quaternion.identity);
        int missed = 0;
        drop.OnPlayerMissed.AddListener(() => missed++);
        // With TimeUnpop at 2, 1 s runs unpaused, 3 s paused add nothing, and a further 1.1 s
        // crosses the 2 s mark, giving exactly one miss.
        drop.TimeUnpop = 2;
        Run(0.1f);
        Assert.Single(drop.GetComponentsInChildren<FlowerManager>().Single().GetComponentsInChildren<ParticleExplosion>());

        Run(1);
        Variables.GamePaused = true;
        Run(3);
        Assert.Equal(0, missed);
        Variables.GamePaused = false;
        Run(1.1f);
        Assert.Equal(1, missed);
        Assert.Contains("Missed", drop.GetComponent<Animator>().Triggers);
        // Shortening TimeUnpop after the miss and running past it checks that a drop reports its
        // miss only once.
        drop.TimeUnpop = 0.1f;
        Run(0.3f);
        Assert.Equal(1, missed);
    }

    [Fact]
    public void ParticleExplosionGlowsThenStartsAndEndsItsParticles()
    {
        // The explosion is built while inactive, so _particleSystem is assigned before the
        // component first wakes.
        EngineHost.Reset();
        var go = new GameObject("Explosion", typeof(ParticleSystem));
        go.SetActive(false);
        var explosion = go.AddComponent<ParticleExplosion>();
        EngineHost.SetField(explosion, "_particleSystem", go.GetComponent<ParticleSystem>());
        go.SetActive(true);
        int started = 0, ended = 0;
        explosion.OnParticulesStart.AddListener(() => started++);
        explosion.OnParticulesEnd.AddListener(() => ended++);

        // The material fetched before Play is compared by reference later, so the glow must change
        // this instance rather than swap in a new one.
        var material = go.GetComponent<MeshRenderer>().material;
        explosion.Play();
        Run(0.4f);
        Assert.True(material.GetColor("_EmissionColor").r > 0.3f);
        Assert.Same(material, go.GetComponent<MeshRenderer>().material);
        Assert.Equal(0, started);
        // At 0.4 s there is glow but no start; by 0.85 s the start event has fired once, the
        // particles are playing and the mesh is hidden.
        Run(0.45f);
        Assert.Equal(1, started);
        Assert.True(go.GetComponent<ParticleSystem>().isPlaying);
        Assert.False(go.GetComponent<MeshRenderer>().enabled);
        Run(1.1f);
        Assert.Equal(1, ended);
    }
}
