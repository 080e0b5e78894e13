/*
 * Records one session: the selected module id, begin and end dates, a comment, the owning
 * patient's id and two SettingsManager sets for input and output values. Constructors give each
 * session a fresh Guid Id as 32 hex digits, while Clone keeps the source Id; Equals, == and
 * GetHashCode compare that Id alone.
 */
using System;
using UnityEngine;

[Serializable]
public class Session
{
    public string Id;
    public string SelectedModuleID;
    public DateTime? BeginDate;
    public DateTime? EndDate;
    public string Comment;
    public string PatientID;
    public SettingsManager InputValues;
    public SettingsManager OutputValues;

    /// <summary>
    /// InputValues and OutputValues are not set here and stay null, whereas the other constructors
    /// fill them with new SettingsManager objects.
    /// </summary>
    public Session()
    {
        Id = Guid.NewGuid().ToString("N");
        SelectedModuleID = "";
        BeginDate = null;
        EndDate = null;
        Comment = "";
        PatientID = "";
    }

    public Session(string selectedModuleID, DateTime? beginDate = null, DateTime? endDate = null, string comment = "", string patientID = "", SettingsManager inputValues = null, SettingsManager outputValues = null)
    {
        Id = Guid.NewGuid().ToString("N");
        // Unlike the other strings, a null module id stays null instead of becoming an empty
        // string.
        SelectedModuleID = selectedModuleID == null ? null : selectedModuleID.Clone() as string;
        BeginDate = beginDate;
        EndDate = endDate;
        Comment = comment == null ? "" : comment.Clone() as string;
        PatientID = patientID == null ? "" : patientID.Clone() as string;
        InputValues = inputValues == null ? new SettingsManager() : inputValues.Clone();
        OutputValues = outputValues == null ? new SettingsManager() : outputValues.Clone();
    }

    /// <summary>
    /// Copies everything but the Id, so the result is a distinct session; other must not be null.
    /// </summary>
    public Session(Session other)
    {
        Id = Guid.NewGuid().ToString("N");
        SelectedModuleID = other.SelectedModuleID == null ? null : other.SelectedModuleID.Clone() as string;
        BeginDate = other.BeginDate;
        EndDate = other.EndDate;
        Comment = other.Comment == null ? "" : other.Comment.Clone() as string;
        PatientID = other.PatientID == null ? "" : other.PatientID.Clone() as string;
        InputValues = other.InputValues == null ? new SettingsManager() : other.InputValues.Clone();
        OutputValues = other.OutputValues == null ? new SettingsManager() : other.OutputValues.Clone();
    }

    public Session Clone()
    {
        Session copy = new Session(this);
        // Restores the source Id so the clone equals this session.
        copy.Id = Id == null ? "" : Id.Clone() as string;
        return copy;
    }

    public static bool operator ==(Session _this, Session other)
    {
        if ((object)_this == null)
        {
            return (object)other == null;
        }
        return _this.Equals(other);
    }
    public static bool operator !=(Session _this, Session other)
    {
        return !(_this == other);
    }

    /// <summary>
    /// Requires the exact runtime type, then compares the Ids with ordinal string equality.
    /// </summary>
    public override bool Equals(object obj)
    {
        // If parameter is null return false.
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }

        Session other = obj as Session;

        // Return true if the fields match:
        return this.Id == other.Id;
    }

    public override int GetHashCode()
    {
        // Like Equals, the hash reads the Id alone.
        return Id.GetHashCode();
    }
}
