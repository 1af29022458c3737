/*
 * Selects XML nodes below a starting node, either by a slash-separated path of child tag names or
 * by tag name anywhere below it. Path results can then be narrowed by an attribute value or by a
 * list of regex filters. SetNode and SetPath (or AppendNodePath) set the shared state that the
 * path-based selections read. SetPath also drops any filters, so filters must be added after it.
 * Path-based selections return null when nothing matches, while the tag searches return a possibly
 * empty list.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Xml;
namespace Frameworks.IOC.XmlSimplePath.DefaultProvider{
	public class XmlSimplePathProvider: IXmlSimplePath
	{
		#region Private Member Variables
		/// <summary>
		/// Tag names of the path, one per level below _xmlNode; the index equals the traversal
		/// depth in NodeTraversal.
		/// </summary>
		protected ArrayList		_tagNameList;		//节点名列表
		/// <summary>
		/// Filter objects that SelectNodes applies together; a node is kept only if it passes every
		/// one.
		/// </summary>
		protected ArrayList		_filters;			//过滤方法列表
		
		/// <summary>
		/// Starting node; path matching begins with its children, so this node itself is never
		/// matched.
		/// </summary>
		protected XmlNode		_xmlNode;			//操作节点
		#endregion

		#region Constructor

		public XmlSimplePathProvider()
		{
			_tagNameList = new ArrayList();
			_filters	= new ArrayList();
		}

		/// <summary>
		/// Chains to the parameterless constructor so both lists exist before the node is stored.
		/// </summary>
		public XmlSimplePathProvider(XmlNode xmlNode):this()
		{
			this._xmlNode = xmlNode;
		}
		#endregion

		#region IXmlSimplePath Interface Implementation

		/// <summary>
		/// 清空Node路径
		/// </summary>
		public void ClearNodePath()
		{
			// Clears the filters too, so SetPath discards any filter added before it.
			_tagNameList.Clear();
			_filters.Clear();
		}

		public void AppendNodePath(string tagName)
		{
			_tagNameList.Add(tagName);
		}

		/// <summary>
		/// 根据属性名与属性值获取节点列表
		/// </summary>
		/// <param name="attribute"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public XmlNodeList SelectByAttribute(string attribute,string value)
		{
			XmlNodeList selectedNodeList = SelectNodePath();
			XmlNodeListImpl resultList = new XmlNodeListImpl();

			// SelectNodePath yields null when nothing matches, so this check guards the loop.
			if(selectedNodeList != null)
			{
				foreach(XmlNode node in selectedNodeList)
				{
					// Nodes lacking the attribute are skipped, and the value comparison is exact
					// and case-sensitive.
					if(node.Attributes[attribute] != null  && node.Attributes[attribute].Value == value)
					{
						resultList.AddNode(node);
					}
				}
			}

			// Returns null rather than an empty list, which FirstByAttribute relies on.
			if(resultList.Count >0)
				return resultList;

			return null;
		}

		public XmlNode FirstByAttribute(string attribute,string value)
		{
			XmlNode result = null;
			XmlNodeList nodeList = SelectByAttribute(attribute,value);
			
			if(nodeList != null && nodeList.Count>0)
			{
				// The first match in document order.
				result = nodeList[0];
			}

			return result;
		}
		/// <summary>
		/// 返回按ChildNode路径查找后的节点列表
		/// </summary>
		/// <returns></returns>
		public XmlNodeList SelectNodePath()
		{
			XmlNodeListImpl selectedNodeList = new XmlNodeListImpl();
			
			// With an empty path nothing is traversed and null is returned.
			if(_tagNameList.Count>0)
			{
				NodeTraversal(selectedNodeList,_xmlNode,0);
			}

			if(selectedNodeList.Count >0)
				return selectedNodeList;

			return null;
		}

		private bool FilterNode(XmlNode xmlNode,Filter filter)
		{
			string compareValue = "";
			bool result = false;

			if(filter.FilterNodeType == FilterNodeType.Text)
			{
				compareValue = xmlNode.InnerText;
			}
			else
			{
				// A node without the attribute fails the filter.
				if(xmlNode.Attributes[filter.AttributeName] == null)
					return result;
				compareValue = xmlNode.Attributes[filter.AttributeName].Value;
			}

			// A node passes when the regex result agrees with the compare type: Include keeps
			// nodes whose value matches, any other type keeps nodes whose value does not match.
			if(filter.Regex.Match(compareValue).Success == (filter.FilterCompareType == FilterCompareType.Include))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// 返回按Filter过滤后的节点列表
		/// </summary>
		/// <returns></returns>
		public XmlNodeList SelectNodes()
		{
			XmlNodeListImpl selectedNodeList = null;
			XmlNodeListImpl resultNodeList = new XmlNodeListImpl();
			XmlNodeList childPathNodeList;
			bool contained;

			int passedFilterNumber;

			// One helper is reused for every node and filter. SetNode and SetPath reset its start
			// node and path before each use, and its own filter list stays empty.
			XmlSimplePathProvider childPathSelector = new XmlSimplePathProvider();
			

			selectedNodeList = (XmlNodeListImpl)this.SelectNodePath();
			
			//有过滤方法存在
			if(_filters.Count >0 && selectedNodeList != null)
			{
				foreach(XmlNode node in selectedNodeList)
				{
					passedFilterNumber = 0;
					
					foreach(Filter filter in _filters)
					{
						// A filter with a child path passes when at least one node found along
						// that path below the current node passes it; otherwise the current node
						// itself is tested.
						if(filter.ChildPath != "")
						{
							childPathSelector.SetNode(node);
							childPathSelector.SetPath(filter.ChildPath);
							childPathNodeList = childPathSelector.SelectNodePath();

							contained = false;

							if(childPathNodeList != null)
							{
								foreach(XmlNode childNode in childPathNodeList)
								{
									if(FilterNode(childNode,filter))
									{
										contained = true;
										break;
									}
								}
							}
							
							if(contained)
								passedFilterNumber+=1;
						}
						else
						{
							if(FilterNode(node,filter))
								passedFilterNumber+=1;
						}
						
					}


					//按所有过滤条件都过滤才算是想要的节点
					if(passedFilterNumber == _filters.Count)
					{
						resultNodeList.AddNode(node);
					}
				}
			}
			else
			{
				// Without filters, the path result is returned as is, which may be null.
				resultNodeList = selectedNodeList;
			}

			if(resultNodeList != null && resultNodeList.Count>0)
				return resultNodeList;

			return null;
		}

		/// <summary>
		/// 遍历备选节点
		/// </summary>
		/// <param name="selectedNodeList"></param>
		/// <param name="xmlNode"></param>
		/// <param name="depth"></param>
		private void NodeTraversal(XmlNodeListImpl selectedNodeList,XmlNode xmlNode,int depth)
		{
			// Names are compared case-sensitively with the tag for this depth. Example: with the
			// path [config, item], children named config match at depth 0, then their item
			// children match at depth 1, and those item nodes are added.
			foreach(XmlNode childNode in xmlNode.ChildNodes)
			{
				if(childNode.Name == (string)_tagNameList[depth])
				{
					if(depth == (_tagNameList.Count -1))
					{
						selectedNodeList.AddNode(childNode);
					}
					else
					{
						NodeTraversal(selectedNodeList,childNode,depth+1);
					}
				}
			}
		}

		private void DescendantTraversal(XmlNodeListImpl selectedNodeList,XmlNode xmlNode,string tag)
		{
			foreach(XmlNode childNode in xmlNode.ChildNodes)
			{
				// Unlike path matching, this comparison ignores case. Recursion continues into
				// matched nodes, so nested matches are all returned, parent before child.
				if(childNode.Name.ToLower() == tag.ToLower())
				{
					selectedNodeList.AddNode(childNode);
				}

				DescendantTraversal(selectedNodeList,childNode,tag);
			}
		}

		public XmlNodeList SelectByNodeText()
		{
			
			return null;
		}

		public XmlNodeList SelectByNodeTag(string tag)
		{
			XmlNodeListImpl selectedNodeList = new XmlNodeListImpl();
			DescendantTraversal(selectedNodeList,_xmlNode,tag);

			// Returns an empty list, not null, when nothing matches.
			return selectedNodeList;
		}

		public XmlNodeList SelectByNodeTagValue(string tag, string value)
		{
			XmlNodeListImpl selectedNodeList = new XmlNodeListImpl();
			XmlNodeListImpl resultNodeList = new XmlNodeListImpl();

			DescendantTraversal(selectedNodeList,_xmlNode,tag);

			foreach(XmlNode resultNode in selectedNodeList)
			{
				// Compares the whole InnerText, which includes the text of descendants, ignoring
				// case.
				if(resultNode.InnerText.ToLower() == value.ToLower())
				{
					resultNodeList.AddNode(resultNode);
				}
			}

			return resultNodeList;
		}
		/// <summary>
		/// 设置Selection Node
		/// </summary>
		/// <param name="node"></param>
		public void SetNode(XmlNode node)
		{
			_xmlNode = node;
		}

		/// <summary>
		/// 添加选择过滤器
		/// </summary>
		/// <param name="filter"></param>
		public void AddFilter(Filter filter)
		{
			_filters.Add(filter);
		}

		/// <summary>
		/// 设置Simple Path
		/// </summary>
		/// <param name="path"></param>
		public void SetPath(string path)
		{
			// Example: "/config/item/" splits into "", "config", "item" and ""; the empty parts
			// are dropped, leaving two levels.
			string[] tagNames = path.Split('/');
			this.ClearNodePath();

			foreach(string tagName in tagNames)
			{
				if(tagName != "")
				{
					this.AppendNodePath(tagName);
				}
			}
		}
		#endregion
	}
}
