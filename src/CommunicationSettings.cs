/// <summary>
/// What the platform software writes in Input.json for the game it starts.
/// </summary>
public class CommunicationSettings
{
    public string SelectedPatient;
}
