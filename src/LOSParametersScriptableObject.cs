/*
 * Stores as an asset the parameter names used for the EPE and MXE values in each of four
 * directions. It maps one Directions value, or several at once, to the matching name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "LOSParameters_vX.X.X", menuName = "ScriptableObjects/LOSParameters", order = 1)]
public class LOSParametersScriptableObject : ScriptableObject
{
    public string EPEFront;
    public string EPERight;
    public string EPEBack;
    public string EPELeft;

    public string MXEFront;
    public string MXERight;
    public string MXEBack;
    public string MXELeft;

    /// <summary>
    /// Front, Right, Back and Left each map to their own field; any other Directions value throws
    /// KeyNotFoundException.
    /// </summary>
    public string GetEPEParamName(Directions direction)
    {
        switch (direction)
        {
            case Directions.Front:
                return EPEFront;
            case Directions.Right:
                return EPERight;
            case Directions.Back:
                return EPEBack;
            case Directions.Left:
                return EPELeft;
            default:
                throw new KeyNotFoundException();
        }
    }

    /// <summary>
    /// Uses the same mapping as GetEPEParamName, but reads the MXE fields.
    /// </summary>
    public string GetMXEParamName(Directions direction)
    {
        switch (direction)
        {
            case Directions.Front:
                return MXEFront;
            case Directions.Right:
                return MXERight;
            case Directions.Back:
                return MXEBack;
            case Directions.Left:
                return MXELeft;
            default:
                throw new KeyNotFoundException();
        }
    }

    public IEnumerable<string> GetEPEsParamName(params Directions[] directions)
    {
        // Select is deferred, so an unmapped direction throws only when the result is enumerated,
        // not when this method returns; no arguments give an empty sequence.
        return directions.Select(direction => GetEPEParamName(direction));
    }

    public IEnumerable<string> GetMXEsParamName(params Directions[] directions)
    {
        return directions.Select(direction => GetMXEParamName(direction));
    }
}
