namespace BraveNo.GeometryAnalyzer.Enums
{
    /// <summary>
    /// Kind of a machining operation.
    /// </summary>
    public enum CutType
    {
        Cut,
        RoundedTenonMortise,
        SlotTenonMortise,
        DovetailMortiseOnSideByDetail,
        DovetailMortiseAlongSideByDetail,
        DovetailMortiseFrontAlongSideByDetail,
        FreeContourCut,
        BlockHouseHalfLapBTLByDetail,
        DrillByDetail,
    }

    /// <summary>
    /// The bounding side of a beam a cut is made on.
    /// </summary>
    public enum CutPosition
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        Front,
        Back,
    }

    public enum TenonShape
    {
        Rectangular,
        Round,
    }

    public enum VectorDirection
    {
        None,
        Left,
        Right,
    }
}
