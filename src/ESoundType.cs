namespace QuadaNex
{
    /// <summary>
    /// Named sounds of the sounds channel; the value is the clip's index there.
    /// </summary>
    public enum ESoundType
    {
        Fall = 5
    }
}
