using System;

/// <summary>
/// A notification that an in-game notification dialog shows. The manager calls OnCreated when it
/// creates an item for it.
/// </summary>
public abstract class InGameNotification
{
    /// <summary>
    /// Never, unless a subclass says otherwise.
    /// </summary>
    public virtual DateTime Expiration => DateTime.MaxValue;
    public abstract bool IsClearable { get; }
    public abstract IGN Type { get; }
    public abstract bool RemoveOnReset { get; }
    /// <summary>
    /// When true, closing the dialog removes its item from the list and destroys it.
    /// </summary>
    public abstract bool RemoveOnExit { get; }
    public abstract bool HasExpiration { get; }

    public virtual void OnCreated()
    {
    }
}
