using UnityEngine;

/// <summary>
/// The mission that no goo may die in the level; SystemInit hands it to IngamePoints, which ends
/// it at game over.
/// </summary>
public class MissionTrigger_NoGooDied : MissionTriggerClass
{
}
