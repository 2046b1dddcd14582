using UnityEngine;

/// <summary>
/// The mission to free goos and keep them alive; a goo keeps a reference to it.
/// </summary>
public class MissionTrigger_FreeAndSurvive : MissionTriggerClass
{
}
