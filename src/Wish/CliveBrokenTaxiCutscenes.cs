namespace Wish
{
    /// <summary>
    /// Clive's three talks at the broken taxi, played in order.
    /// </summary>
    public class CliveBrokenTaxi1Cutscene : Cutscene
    {
    }

    public class CliveBrokenTaxi2Cutscene : Cutscene
    {
    }

    public class CliveBrokenTaxi3Cutscene : Cutscene
    {
    }
}
