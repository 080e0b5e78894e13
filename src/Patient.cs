/*
 * Holds one patient's record: contact details, birth and registration dates, the attached doctor
 * and practitioner ids, session ids, pathology, gender and a social security number. Every
 * constructor draws a fresh Guid Id as 32 hex digits and turns null string arguments into empty
 * strings; only Clone keeps the source Id. Equals, ==, != and GetHashCode all rest on Id alone, so
 * two records with identical details but different Ids are unequal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Patient
{
    public string Id;
    public UserInformations UserInformations;
    public DateTime? BirthDate;
    public string DoctorIDAttached;
    public List<string> SessionsID;
    public string Pathology;
    public Gender Gender;
    public DateTime? RegistrationDate;
    public string PractionnerIDAttached;
    public string SocSecurityNumber;

    /// <summary>
    /// Gives a blank record whose dates stay null and whose Gender starts at UNKNOWN.
    /// </summary>
    public Patient()
    {
        Id = Guid.NewGuid().ToString("N");
        UserInformations = new UserInformations();
        BirthDate = null;
        DoctorIDAttached = "";
        SessionsID = new List<string>();
        Pathology = "";
        Gender = Gender.UNKNOWN;
        RegistrationDate = null;
        PractionnerIDAttached = "";
        SocSecurityNumber = "";
    }

    /// <summary>
    /// Each reference argument is copied through its Clone instead of being stored as passed; a
    /// null userInformations or sessionsID becomes a new empty one.
    /// </summary>
    public Patient(UserInformations userInformations, DateTime? birthDate = null, string doctorIDAttached = null, List<string> sessionsID = null, string pathology = "", Gender gender = Gender.UNKNOWN, DateTime? registrationDate = null, string practionnerIDAttached = null, string socSecurityNumber = "")
    {
        Id = Guid.NewGuid().ToString("N");
        UserInformations = userInformations==null ? new UserInformations() : userInformations.Clone();
        BirthDate = birthDate;
        DoctorIDAttached = doctorIDAttached == null ? "" : doctorIDAttached.Clone() as string;
        SessionsID = sessionsID == null ? new List<string>() : sessionsID.Clone();
        Pathology = pathology == null ? "" : pathology.Clone() as string;
        Gender = gender;
        RegistrationDate = registrationDate;
        PractionnerIDAttached = practionnerIDAttached == null ? "" : practionnerIDAttached.Clone() as string;
        SocSecurityNumber = socSecurityNumber == null ? "" : socSecurityNumber.Clone() as string;
    }

    /// <summary>
    /// Copies other's data but not its Id, so new Patient(p) == p is false; use Clone for an equal
    /// copy. other must not be null, since its fields are read directly.
    /// </summary>
    public Patient(Patient other)
    {
        Id = Guid.NewGuid().ToString("N");
        UserInformations = other.UserInformations == null ? new UserInformations() : other.UserInformations.Clone();
        BirthDate = other.BirthDate;
        DoctorIDAttached = other.DoctorIDAttached == null ? "" : other.DoctorIDAttached.Clone() as string;
        SessionsID = other.SessionsID == null ? new List<string>() : other.SessionsID.Clone();
        Pathology = other.Pathology == null ? "" : other.Pathology.Clone() as string;
        Gender = other.Gender;
        RegistrationDate = other.RegistrationDate;
        PractionnerIDAttached = other.PractionnerIDAttached == null ? "" : other.PractionnerIDAttached.Clone() as string;
        SocSecurityNumber = other.SocSecurityNumber == null ? "" : other.SocSecurityNumber.Clone() as string;
    }

    public Patient Clone()
    {
        Patient copy = new Patient(this);
        // Replaces the fresh Id from the copy constructor with this Id, which makes the copy equal
        // to its source under Equals and GetHashCode.
        copy.Id = Id == null ? "" : Id.Clone() as string;
        return copy;
    }

    public static bool operator ==(Patient _this, Patient other)
    {
        // The object casts keep this operator from calling itself; null == null gives true, and
        // null against a record gives false.
        if ((object)_this == null)
        {
            return (object)other == null;
        }
        return _this.Equals(other);
    }
    public static bool operator !=(Patient _this, Patient other)
    {
        return !(_this == other);
    }

    /// <summary>
    /// Requires the exact same runtime type, so an instance of a derived type never equals a
    /// Patient even with a matching Id.
    /// </summary>
    public override bool Equals(object obj)
    {
        // If parameter is null return false.
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }

        Patient other = obj as Patient;

        // Return true if the fields match:
        return this.Id == other.Id;
    }

    public override int GetHashCode()
    {
        // Like Equals, the hash reads the Id alone.
        return Id.GetHashCode();
    }
}
