namespace GarneNo.Models.Platform
{
    /// <summary>
    /// Special group ids of the MDI function keys: NONE is a key without group, the keys of SINGLE
    /// join every other group's menu.
    /// </summary>
    public enum MdiGroup
    {
        NONE = -2,
        SINGLE = 0
    }
}
