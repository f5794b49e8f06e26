/// <summary>
/// Contract for a pluggable analytics backend that receives AnalyticsReport objects;
/// implementations own their startup, queueing and shutdown, so callers pair Start and Close around
/// any reporting.
/// </summary>
public interface IAnalyticsReporter
{
    /// <summary>
    /// Starts the analytics system, hooks up to device identification, etc
    /// </summary>
    void Start();

    /// <summary>
    /// Sends the specified report to the analytics system
    /// </summary>
    /// <param name="report">Report.</param>
    void SendReport(AnalyticsReport report);

    /// <summary>
    /// Closes the analytics system
    /// 
    /// Call this to unsure no messages are still waiting to get stored
    /// Once this is called, SendReport will no longer work
    /// 
    /// Tracking can be re-enabled by calling Start()
    /// </summary>
    void Close();
}
