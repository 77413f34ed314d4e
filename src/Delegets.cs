/// <summary>
/// These are parameterless void delegates. They share one signature but are distinct types, so an
/// instance of one does not convert to another.
/// </summary>
public delegate void NormalSign();
public delegate void DelAddCoin();
public delegate void DelSubCoin();
public delegate void DelPlayCoinEffect();
public delegate void DelPositive();
public delegate void DelNegative();
public delegate void LoadingAdFailed();
public delegate void OnLoadFinished();
