/// <summary>
/// Press states BasicButton reports through onStateChange, from press to release or abort.
/// </summary>
public enum ButtonClickStates { Down, Up, Clicked, Drag, Out, Error }
