/*
 * Filter holds one search criterion: a child path, a regular expression, whether matches are
 * included or excluded, and whether the expression is tested against an attribute or the node
 * text. The constructor chosen fixes the node type. The four-argument one sets Attribute and
 * stores the attribute name. The three-argument one sets Text and leaves the attribute name null.
 * Every field stays settable through its property afterwards.
 */
using System;
using System.Text.RegularExpressions;

namespace Frameworks.IOC.XmlSimplePath
{
    public class Filter
    {
        private string _childPath;

        private FilterNodeType   _filterNodeType;

        private FilterCompareType _filterCompareType;

        private string _attributeName;

        private string _pattern;

        private Regex _regex;

        /// <summary>
        /// Builds an attribute filter, so the regex is tested against the attribute called
        /// attributeName.
        /// </summary>
        public Filter(string childPath, Regex regex, FilterCompareType filterCompareType, string attributeName)
        {
            _regex = regex;
            _childPath = childPath;
            _filterCompareType = filterCompareType;
            _filterNodeType = FilterNodeType.Attribute;
            _attributeName = attributeName;
        }

        /// <summary>
        /// Builds a text filter; _attributeName stays null, so switching FilterNodeType to
        /// Attribute later also needs AttributeName set.
        /// </summary>
        public Filter(string childPath, Regex regex, FilterCompareType filterCompareType)
        {
            _childPath = childPath;
            _regex = regex;
            _filterCompareType = filterCompareType;
            _filterNodeType = FilterNodeType.Text;
        }

        public string ChildPath
        {
            get
            {
                return _childPath;
            }
            set
            {
                _childPath = value;
            }
        }

        public FilterNodeType FilterNodeType
        {
            get
            {
                return _filterNodeType;
            }
            set
            {
                _filterNodeType = value;
            }
        }

        public FilterCompareType FilterCompareType
        {
            get
            {
                return _filterCompareType;
            }
            set
            {
                _filterCompareType = value;
            }
        }

        public string AttributeName
        {
            get
            {
                return _attributeName;
            }
            set
            {
                _attributeName = value;
            }
        }

        public Regex Regex
        {
            get
            {
                return _regex;
            }
            set
            {
                _regex = value;
            }
        }
    }
}
