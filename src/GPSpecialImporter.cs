/*
 * Loads a patient's sessions for one module from data files and reports them through events at the
 * end of the first frame. RetrieveLOSData checks for gp.lock and Input.json beside the
 * application's data folder and reads the selected patient from Input.json. It then resolves the
 * data folder and loads the patient, followed by that patient's sessions, newest first. Each data
 * file is read as code page 1252, decrypted with EncryptionHelper and deserialized with
 * Newtonsoft.Json. A return of 0 sends the list to SessionsRetrieved, while a negative code goes
 * to SessionsRetrievedFailed and leaves the list empty.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GPSpecialImporter : MonoBehaviour
{
    public UnityEventSessionsRetrieved SessionsRetrieved;
    public UnityEventSessionsRetrievedFailed SessionsRetrievedFailed;
    public string LOSModuleID = "";

    private const string _prefix = "<b><color=grey>[GPSpecialImporter]</color></b> ";
    private List<Session> sessions;
    IEnumerator Start()
    {
        // Waiting until the end of the first frame lets listeners added during other components'
        // Awake or Start be in place before either event fires.
        yield return new WaitForEndOfFrame();

        int returnValue = RetrieveLOSData(LOSModuleID);

        if (returnValue == 0)
        {
            SessionsRetrieved.Invoke(sessions);
        }
        else
        {
            SessionsRetrievedFailed.Invoke(returnValue);
        }
    }

    private CommunicationSettings GetCommunicationSettings(string inputFilePath)
    {
        return CommunicationManager.ImportClass(inputFilePath, typeof(CommunicationSettings), false) as CommunicationSettings;
    }

    /// <summary>
    /// The lock file holds a folder path, that folder holds gpData.path, and that file holds the
    /// data folder path. If any link is empty or points nowhere, the default folder under the
    /// current user's LocalLow is used instead.
    /// </summary>
    private string GetGPDataFolderPath(string gpFilePath)
    {
        string gp_folder_path = File.ReadAllText(gpFilePath);

        if (string.IsNullOrEmpty(gp_folder_path) || !Directory.Exists(gp_folder_path))
        {
            return $"C:\\Users\\{Environment.UserName}\\AppData\\LocalLow\\Solvira\\GPData";
        }

        string gpDataPathFilePath = $"{gp_folder_path}\\gpData.path";

        if (!File.Exists(gpDataPathFilePath))
        {
            return $"C:\\Users\\{Environment.UserName}\\AppData\\LocalLow\\Solvira\\GPData";
        }

        string gpDataPathFileContent = File.ReadAllText(gpDataPathFilePath);

        if (string.IsNullOrEmpty(gpDataPathFileContent) || !Directory.Exists(gpDataPathFileContent))
        {
            return $"C:\\Users\\{Environment.UserName}\\AppData\\LocalLow\\Solvira\\GPData";
        }

        return gpDataPathFileContent;
    }

    private static Patient GetCurrentPatient(string gpDataFolderPath, string selectedPatientID)
    {
        DirectoryInfo dir_patients_info = new DirectoryInfo($"{gpDataFolderPath}\\Patients");
        // The patient's file is named by its ID, like the session files.
        FileInfo fi_patient_number = dir_patients_info.GetFiles("*.json").ToList().Find(x => x.Name == $"{selectedPatientID}.json");

        if (fi_patient_number == null)
        {
            return null;
        }

        return GetDataFromFile<Patient>(fi_patient_number.FullName) as Patient;
    }

    /// <summary>
    /// Exceptions from reading, Base64 decoding, decryption or JSON parsing are not caught here and
    /// pass to the caller.
    /// </summary>
    private static object GetDataFromFile<T>(string filepath)
    {
        string fileContent = File.ReadAllText(filepath, System.Text.Encoding.GetEncoding(1252));
        return JsonConvert.DeserializeObject(EncryptionHelper.Decrypt(fileContent, "ENCRYPTION_KEY_PLACEHOLDER"), typeof(T));
    }

    private Session GetLastLOSSession(string gpDataFolderPath, Patient patient, string LOSModuleID)
    {
        List<Session> sessions = GetSessions(gpDataFolderPath, patient, LOSModuleID);

        if (sessions.Count <= 0)
        {
            return null;
        }

        // GetSessions sorts newest first, so First is the latest session. The result is null when
        // no session matches the module.
        return sessions.First();
    }

    private static List<Session> GetSessions(string gpDataFolderPath, Patient patient, string LOSModuleID)
    {
        List<Session> sessions = new List<Session>();
        foreach (string sessionID in patient.SessionsID)
        {
            string sessionFilePath = $"{gpDataFolderPath}\\Sessions\\{sessionID}.json";

            // A missing session file is logged and skipped, so the list can be shorter than
            // SessionsID.
            if (!File.Exists(sessionFilePath))
            {
                Debug.LogWarning($"{_prefix}Could not find file for session {sessionID} at {sessionFilePath}.");
                continue;
            }

            Session session = GetDataFromFile<Session>(sessionFilePath) as Session;
            if (session.SelectedModuleID == LOSModuleID)
            {
                sessions.Add(session);
            }
        }

        // Sorting by BeginDate in descending order puts the most recent session at index 0.
        return sessions.OrderByDescending(session => session.BeginDate).ToList();
    }

    /// <summary>
    /// Error codes in check order: -1 means gp.lock or Input.json is missing, and -2 means
    /// Input.json was not read as settings. -3 means the resolved data folder, including the
    /// default, does not exist, and -4 means the selected patient's file was not found.
    /// </summary>
    public int RetrieveLOSData(string LOSModuleID)
    {
        string gp_lock_path = Application.dataPath + "/../gp.lock";
        string input_json_path = Application.dataPath + "/../Input.json";

        if (!File.Exists(gp_lock_path) || !File.Exists(input_json_path))
        {
            return Error(-1);
        }

        CommunicationSettings communicationSettings = GetCommunicationSettings(input_json_path);
        if (communicationSettings == null)
        {
            return Error(-2);
        }


        string gpDataFolderPath = GetGPDataFolderPath(gp_lock_path);
        if (!Directory.Exists(gpDataFolderPath))
        {
            return Error(-3);
        }

        Patient currentPatient = GetCurrentPatient(gpDataFolderPath, communicationSettings.SelectedPatient);
        if (currentPatient == null)
        {
            return Error(-4);
        }

        this.sessions = GetSessions(gpDataFolderPath, currentPatient, LOSModuleID);

        return 0;
    }

    /// <summary>
    /// Replaces the list so a failed retrieval never reports sessions left from an earlier one.
    /// </summary>
    private int Error(int code)
    {
        sessions = new List<Session>();
        return code;
    }
}
