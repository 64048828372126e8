namespace IXVEVO.Omen.Onboarding
{
    /// <summary>
    /// Logs an error to a consumer application.
    /// </summary>
    /// <param name="message">A message containing the error information.</param>
    public delegate void LogError(string message);

    /// <summary>
    /// Logs an information to a consumer application.
    /// </summary>
    /// <param name="message">A message containing the information.</param>
    public delegate void LogInfo(string message);
}
