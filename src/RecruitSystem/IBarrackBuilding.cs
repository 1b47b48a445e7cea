namespace RecruitSystem
{
    /// <summary>
    /// The scene side of a barrack, told when its recruiting starts, is cancelled or ends.
    /// </summary>
    public interface IBarrackBuilding
    {
        void BeginRecruit(army_type type);
        void CancelRecruit();
        void EndRecruit();
    }
}
