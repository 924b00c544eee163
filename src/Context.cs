/// <summary>
/// Subclass of <see cref="object"/> defininig a context used when notifying events, allowing instigators to
/// pass information arbitrarily.
/// </summary>
public class Context
{
    /// <summary>
    /// Defaults to false; subclasses that deliver effects over time override it.
    /// </summary>
    public virtual bool IsContinuous { get { return false; } }
}
