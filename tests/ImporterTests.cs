/*
 * Exercises the LOS importer against platform data written into a fresh temporary folder that each
 * test makes the process's current directory. WritePlatformData lays out the chain the importer
 * follows: gp.lock names the GP folder, gpData.path there names the GPData folder, and Input.json
 * names the selected patient, whose encrypted file lists the ids of the encrypted session files.
 * Each test then starts the scene and reads the importer's private fields, the Variables and the
 * logged warnings. Dispose puts back the working directory and the English language and deletes
 * the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SessionParameters;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Load the last LOS assessment from the platform software's data, from the folder the game starts in.</summary>
public class ImporterTests : GameTest, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder, named by a
    /// fresh GUID.
    /// </summary>
    readonly string _gameFolder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
    readonly string _previousFolder = Environment.CurrentDirectory;

    public ImporterTests()
    {
        Directory.CreateDirectory(_gameFolder);
        // The current directory is shared by the whole process, which is why Dispose must restore
        // it.
        Environment.CurrentDirectory = _gameFolder;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = _previousFolder;
        // The first test switches the game to French; resetting here keeps later tests in English.
        I2.Loc.LocalizationManager.CurrentLanguage = "English";
        Directory.Delete(_gameFolder, true);
    }

    static void WriteEncrypted(string path, object content)
    {
        File.WriteAllText(path, EncryptionHelper.Encrypt(JsonConvert.SerializeObject(content), "ENCRYPTION_KEY_PLACEHOLDER"), System.Text.Encoding.GetEncoding(1252));
    }

    static Session LOSSession(string module, DateTime date, float front, float right, float back, float left)
    {
        var values = new SettingsManager();
        var names = new[] { "Avant", "Droite", "Arriere", "Gauche" };
        // Indexes match: front, right, back and left pair with the names above, each giving an MXE
        // parameter and an EPE of 40.
        var mxes = new[] { front, right, back, left };
        for (int i = 0; i < 4; i++)
        {
            values.SessionParametersManager.ParameterManager.Parameters["MXE " + names[i]] = new AParameter { Content = mxes[i].ToString() };
            values.SessionParametersManager.ParameterManager.Parameters["EPE " + names[i]] = new AParameter { Content = "40" };
        }
        return new Session(module, date, outputValues: values);
    }

    /// <summary>Writes gp.lock, gpData.path, Input.json and the patient's files as the platform software does.</summary>
    void WritePlatformData(string selectedPatient, params Session[] sessions)
    {
        string lockFolder = Path.Combine(_gameFolder, "GP"), dataFolder = Path.Combine(_gameFolder, "GPData");
        Directory.CreateDirectory(lockFolder);
        Directory.CreateDirectory(Path.Combine(dataFolder, "Patients"));
        Directory.CreateDirectory(Path.Combine(dataFolder, "Sessions"));
        File.WriteAllText(Path.Combine(_gameFolder, "gp.lock"), lockFolder);
        File.WriteAllText(Path.Combine(lockFolder, "gpData.path"), dataFolder);
        File.WriteAllText(Path.Combine(_gameFolder, "Input.json"), JsonConvert.SerializeObject(new CommunicationSettings { SelectedPatient = selectedPatient }));
        var patient = new Patient(new UserInformations("Martin"), sessionsID: sessions.Select(s => s.Id).ToList());
        patient.Id = "P0042";
        WriteEncrypted(Path.Combine(dataFolder, "Patients", patient.Id + ".json"), patient);
        foreach (var session in sessions) WriteEncrypted(Path.Combine(dataFolder, "Sessions", session.Id + ".json"), session);
    }

    static LOSImporter Importer => Find<LOSImporter>();
    static float Capability(string direction) => Field<SolviraDevelopment.Parameters.SliderBlock>(Importer, "_capability" + direction).GetValue();
    static bool Shown(string field) => Field<GameObject>(Importer, field).activeSelf;

    [Fact]
    public void NewestCompleteLOSSessionSetsTheCapabilities()
    {
        var older = LOSSession("LOS", new DateTime(2024, 3, 1, 10, 30, 0), 50, 100, 40, 150);
        // The expected values below come from the older session: the newer LOS session has Right
        // at 0 and the OTHER module is not LOS. With effort 0.8, front 50 gives 0.5 × 0.8 × 8 =
        // 3.2, back 40 gives 0.4 × 0.8 × 4.5 = 1.44, and left 150 would give 9.6 but is expected
        // at the maximum of 8.
        WritePlatformData("P0042", older, LOSSession("LOS", new DateTime(2024, 4, 1), 60, 0, 60, 60), LOSSession("OTHER", new DateTime(2024, 5, 1), 10, 10, 10, 10));

        StartScene();

        Assert.Equal(0.5f * 0.8f * 8, Capability("Front"), 3);
        Assert.Equal(0.8f * 8, Capability("Right"), 3);
        Assert.Equal(0.4f * 0.8f * 4.5f, Capability("Back"), 3);
        Assert.Equal(8, Capability("Left"), 3);
        // Degree 90 holds the front capability.
        Assert.Equal(0.5f * 0.8f * 8, Variables.PatientCapability[90], 3);
        Assert.False(Shown("_sessionLoading"));
        Assert.False(Shown("_sessionIncompleteWarning"));
        Assert.Equal("Last LOS assessment found: Friday, March 01, 2024 at 10:30 AM", Field<Text>(Importer, "_sessionText").text);

        I2.Loc.LocalizationManager.CurrentLanguage = "French";
        StartScene();
        Assert.Equal("Dernier bilan LOS trouvé : vendredi 01 mars 2024 à 10:30", Field<Text>(Importer, "_sessionText").text);
        // float.ToString follows the thread's culture, so this expects the French game language to
        // leave number formatting with a point.
        Assert.Equal("3.2", Capability("Front").ToString());
    }

    [Fact]
    public void IncompleteSessionShowsTheWarningAndTheTheoreticalMaximum()
    {
        // Right at 0 makes the session incomplete: Right falls back to 8, while left 50 still
        // gives 0.5 × 0.8 × 8 = 3.2.
        WritePlatformData("P0042", LOSSession("LOS", new DateTime(2024, 4, 1), 50, 0, 50, 50));

        StartScene();

        Assert.True(Shown("_sessionIncompleteWarning"));
        Assert.Equal(8, Capability("Right"), 3);
        Assert.Equal(3.2f, Capability("Left"), 3);
    }

    [Fact]
    public void MissingOrUnreadableDataGivesItsErrorCode()
    {
        StartScene();
        Assert.False(Shown("_sessionLoading"));
        Assert.True(Shown("_sessionTextContainer"));
        Assert.True(Logged("Warning", "\"gp.lock\" or \"Input.json\" could not be found"));

        // The three steps share the folder, so each keeps the files of the one before; "P004"
        // names no written patient, since the patient is saved as P0042.
        WritePlatformData("P004");
        StartScene();
        Assert.True(Logged("Warning", "Cannot get patient informations"));

        File.WriteAllText(Path.Combine(_gameFolder, "Input.json"), "not json");
        StartScene();
        Assert.True(Logged("Warning", "Input data cannot be retrieved"));
    }
}
