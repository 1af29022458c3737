using System.Xml;

namespace Frameworks.IOC.XmlSimplePath
{
    /// <summary>
    /// Search over an XML tree: set a start node or path, add filters, build a tag path, then run
    /// one of the Select or First lookups.
    /// </summary>
    public interface IXmlSimplePath
    {
        #region 设计XmlDocument

        /// <summary>
        /// SetNode and SetPath both choose the starting point that later searches begin from.
        /// </summary>
        void SetNode(XmlNode node);

        void SetPath(string path);

        #endregion

        #region 搜索文档

        /// <summary>
        /// 增加过滤器
        /// </summary>
        void AddFilter(Filter filter);

        /// <summary>
        /// 清空clearPath
        /// </summary>
        void ClearNodePath();

        /// <summary>
        ///解析节点
        /// </summary>
        void AppendNodePath(string tagName);

        /// <summary>
        /// 只查第一个符合属性名和属性值的node
        /// </summary>
        /// <param name="attribute">属性名</param>
        /// <param name="value">属性值</param>
        XmlNode FirstByAttribute(string attribute, string value);

        /// <summary>
        /// 根据属性名和属性值进行查找
        /// </summary>
        /// <param name="attribute">属性名</param>
        /// <param name="value">属性值</param>
        XmlNodeList SelectByAttribute(string attribute, string value);

        /// <summary>
        /// 通过节点路径查找,并进行统一过滤，
        /// </summary>
        XmlNodeList SelectNodePath();

        /// <summary>
        /// 根据过滤器进行查找
        /// </summary>
        XmlNodeList SelectNodes();

        /// <summary>
        /// 根据正则表达式树带表达式进行查找
        /// </summary>
        XmlNodeList SelectByNodeText();

        /// <summary>
        /// 根据标签名查找
        /// </summary>
        /// <param name="tag">标签名</param>
        XmlNodeList SelectByNodeTag(string tag);

        /// <summary>
        /// 根据标签名与值进行查找
        /// </summary>
        /// <param name="tag">标签名</param>
        /// <param name="value">标签值</param>
        XmlNodeList SelectByNodeTagValue(string tag, string value);
        #endregion
    }
}
