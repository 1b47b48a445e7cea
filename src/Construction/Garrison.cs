namespace Construction
{
    /// <summary>
    /// One defence camp: its hole and the army it keeps.
    /// </summary>
    public class Garrison
    {
        public int hole_id;
        public int army_id;
    }
}
