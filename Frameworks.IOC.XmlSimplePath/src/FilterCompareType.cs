namespace Frameworks.IOC.XmlSimplePath
{
    /// <summary>
    /// Decides whether a regex match keeps a node or drops it.
    /// </summary>
    public enum FilterCompareType
    {
        /// <summary>
        /// 在正则表达式中包含
        /// </summary>
        Include,
        /// <summary>
        /// 在正则表达式中不包含
        /// </summary>
        Exclude,
    }
}
