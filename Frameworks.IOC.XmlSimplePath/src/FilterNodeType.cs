namespace Frameworks.IOC.XmlSimplePath
{
    /// <summary>
    /// Decides what part of a node a filter's regex is tested on.
    /// </summary>
    public enum FilterNodeType
    {
        /// <summary>
        /// 取属性
        /// </summary>
        Attribute,
        
        /// <summary>
        /// 取text
        /// </summary>
        Text
    }
}
