/// <summary>
/// Declares two callback types: one takes no arguments, the other takes a string file.
/// </summary>
public delegate void DelegateRewardBasedVideo();

public delegate void LoadImageSucces(string file);
