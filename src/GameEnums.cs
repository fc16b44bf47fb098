/// <summary>
/// States a guess can be in, and display states for UI elements.
/// </summary>
public enum GuessState
{
    Default = 0,
    Completed = 1,
    Attempted = 2,
}

public enum UIState
{
    Default = 0,
    Selected = 1,
    Highlighted = 2,
    Disabled = 3,
    Hinted = 4,
    Enabled = 5,
}
