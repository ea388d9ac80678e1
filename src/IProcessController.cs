using System.Collections.Generic;

/// <summary>
/// A hands-on process scene. Its controller registers itself with Game.SetCurrentProcess, and the
/// canvas and tabs reach it only through these members.
/// </summary>
public interface IProcessController
{
    ProcessMiscellaneous GetMiscellaneous();
    ProcessType GetProcessType();
    ProcessState GetProcessState();
    List<ResourceLackInfo> GetResourcesLack();
    ProcessStartResult StartProcess();
    ProcessSuspendResult SuspendProcess();
}
