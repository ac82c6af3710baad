/// <summary>
/// A kill-feed line: hides itself like DisablePanel; OnZeroTimer restarts the time it stays shown.
/// </summary>
public class DisableObject : DisablePanel
{
    public void OnZeroTimer()
    {
        tm = 0;
    }
}
