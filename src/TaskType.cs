/// <summary>
/// Every task of the game; TaskManager holds one Task asset per value, in this order.
/// </summary>
public enum TaskType
{
    LightFireplaces,
    Pray,
    LitCandles,
    GoToBed,
    Day1KillRats,
    Day1SortBooks,
    Day1TalkWithLadaVidana,
    Day1BringJam,
    Day2GoToChurch,
    Day2TalkWithLada,
    Day2TalkWithFriedrich,
    Day2SortMedicine,
    Day3MeetVidana,
    Day3CollectHellebores,
    Day3BringFlowersToFriedrich,
    Day4CheckOnFriedrich,
    Day4SingOrPray,
    Day4BringBucket,
    Day4Comb,
    Day4WhiteRat,
    Day4TalkWithVidana,
    Day4CheckOnMavka,
    Day6Cross,
    Day6FindFriedrich,
    Day6CheckOnFriedrich,
    Day8GoToRiver,
    Day8JumpIntoRiver
}
