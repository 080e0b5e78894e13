/*
 * Holds a person's contact details and compares them by value: two instances are equal when all
 * seven fields match, with no id involved. Constructors turn null strings into empty ones, and
 * Clone builds a field-by-field copy through the copy constructor.
 */
using System;
using UnityEngine;

public class UserInformations
{
    public string LastName;
    public string FirstName;
    public string Address;
    public string City;
    public int ZipCode;
    public string Mail;
    public string PhoneNumber;

    /// <summary>
    /// ZipCode starts at -1 rather than 0, the same default the parameterized constructor uses.
    /// </summary>
    public UserInformations()
    {
        LastName = "";
        FirstName = "";
        Address = "";
        City = "";
        ZipCode = -1;
        Mail = "";
        PhoneNumber = "";
    }

    public UserInformations(string lastName, string firstName = "", string address = "", string city = "", int zipCode = -1, string mail = "", string phoneNumber = "")
    {
        LastName = lastName == null ? "" : lastName.Clone() as string;
        FirstName = firstName == null ? "" : firstName.Clone() as string;
        Address = address == null ? "" : address.Clone() as string;
        City = city == null ? "" : city.Clone() as string;
        ZipCode = zipCode;
        Mail = mail == null ? "" : mail.Clone() as string;
        PhoneNumber = phoneNumber == null ? "" : phoneNumber.Clone() as string;
    }

    /// <summary>
    /// other must not be null; its null strings become empty, so when the source holds LastName
    /// null the copy holds "" and null == "" is false, leaving the two unequal.
    /// </summary>
    public UserInformations(UserInformations other)
    {
        LastName = other.LastName == null ? "" : other.LastName.Clone() as string;
        FirstName = other.FirstName == null ? "" : other.FirstName.Clone() as string;
        Address = other.Address == null ? "" : other.Address.Clone() as string;
        City = other.City == null ? "" : other.City.Clone() as string;
        ZipCode = other.ZipCode;
        Mail = other.Mail == null ? "" : other.Mail.Clone() as string;
        PhoneNumber = other.PhoneNumber == null ? "" : other.PhoneNumber.Clone() as string;
    }

    public UserInformations Clone()
    {
        return new UserInformations(this);
    }

    public static bool operator ==(UserInformations _this, UserInformations other)
    {
        if ((object)_this == null)
        {
            return (object)other == null;
        }
        return _this.Equals(other);
    }
    public static bool operator !=(UserInformations _this, UserInformations other)
    {
        return !(_this == other);
    }

    /// <summary>
    /// Strings compare by content with ==, so two separate instances with the same text in every
    /// field are equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        // If parameter is null return false.
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }

        UserInformations other = obj as UserInformations;

        // Return true if the fields match:
        return this.LastName == other.LastName 
            && this.FirstName == other.FirstName
            && this.Address == other.Address
            && this.City == other.City
            && this.ZipCode == other.ZipCode
            && this.Mail == other.Mail
            && this.PhoneNumber == other.PhoneNumber;
    }

    public override int GetHashCode()
    {
        // XOR of the field hashes keeps equal objects on equal hashes but ignores which field
        // holds which value: LastName "A" with FirstName "B" hashes the same as LastName "B" with
        // FirstName "A".
        return LastName.GetHashCode() ^ FirstName.GetHashCode() ^ Address.GetHashCode() ^ City.GetHashCode()
            ^ ZipCode.GetHashCode() ^ Mail.GetHashCode() ^ PhoneNumber.GetHashCode();
    }
}
