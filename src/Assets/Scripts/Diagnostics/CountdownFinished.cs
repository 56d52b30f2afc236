/// <summary>
/// Callback signature raised with the chronometer whose countdown has finished.
/// </summary>
public delegate void CountdownFinished(Chronometer chronoFinished);
