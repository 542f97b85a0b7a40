/// <summary>
/// Declares shared enums and two callback delegate types: a nine-point pivot plus None, the input
/// events that can trigger playback, play direction, conditions for enabling or disabling around
/// playback, and a three-level difficulty.
/// </summary>
public enum Pivot { None = 0, TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

public delegate void VoidDelegate();
public delegate void BoolDelegate(bool b);

namespace AnimationOrTween
{
        public enum Trigger
        {
            OnClick,
            OnHover,
            OnPress,
            OnHoverTrue,
            OnHoverFalse,
            OnPressTrue,
            OnPressFalse,
            OnActivate,
            OnActivateTrue,
            OnActivateFalse,
            OnDoubleClick,
            OnSelect,
            OnSelectTrue,
            OnSelectFalse,
        }

    /// <summary>
    /// Values are -1, 0 and +1, matching the signs of DisableCondition's DisableAfterReverse and
    /// DisableAfterForward.
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}

/// <summary>
/// Utils.difficultyAsString maps each of these three values to a lowercase name.
/// </summary>
public enum Difficulty
{
    Easy = 0,
    Medium = 1,
    Hard = 2,
}
