namespace IXVEVO.Valvara.Core.Model.DataStructure.Enums
{
    public enum StandardDirection
    {
        Left,
        Top,
        Right,
        Bottom
    };
}
