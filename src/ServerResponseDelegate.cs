/// <summary>
/// Void callback whose only argument is a SERVER_TYPE value.
/// </summary>
public delegate void ServerResponseDelegate(SERVER_TYPE serverType);
