/// <summary>
/// Sound cue identifiers with Invalid at zero, so a default value is Invalid; after it come nine
/// UI_ cues and then sixteen Event_ cues, twenty-five in all.
/// </summary>
public enum SoundHookID
{
	Invalid,
	UI_ButtonBack,
	UI_ButtonDone,
	UI_ButtonSelect,
	UI_EventSlide,
	UI_Expired,
	UI_MenuClose,
	UI_MenuOpen,
	UI_SetupScreen,
	UI_Countdown,
	Event_AssignResearch,
	Event_Budget,
	Event_ChooseMission,
	Event_Crisis,
	Event_DefendBase,
	Event_DeployInterceptors,
	Event_DeploySatellites,
	Event_DeploySquad,
	Event_DeploySquadFinal,
	Event_EndTimedPhase,
	Event_EnemyInBase,
	Event_EmergencyFunding,
	Event_ExaltEvent,
	Event_NewTech,
	Event_RevealFinalMission,
	Event_UFOAppear
}
