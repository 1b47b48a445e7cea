/// <summary>
/// Generic forms of the game's callback delegates (the plain OnVoidHandler sits in BBBug.cs).
/// </summary>
public delegate void OnVoidHandler<T>(T arg);

public delegate void OnVoidHandler<T1, T2>(T1 arg1, T2 arg2);

public delegate bool OnBoolHandler<T>(T arg);
