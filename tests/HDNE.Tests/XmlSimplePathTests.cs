/*
 * Runs XmlSimplePathProvider over one fixed document to pin down how paths, attribute lookups,
 * filters and tag searches pick nodes. Provider builds a fresh provider with its path set, and Ids
 * joins the id attributes of the results in document order.
 */
using System.Text.RegularExpressions;
using System.Xml;
using Frameworks.IOC.XmlSimplePath;
using Frameworks.IOC.XmlSimplePath.DefaultProvider;
using Xunit;

namespace HDNE.Tests
{
	public class XmlSimplePathTests
	{
		private static XmlSimplePathProvider Provider( string path )
		{
			XmlDocument doc = new XmlDocument();
			// Three a elements hold b ids 1 and 2, then 3, then 4; b 2 has a child c, and an
			// uppercase B holds one more b with no id.
			doc.LoadXml( "<root><a><b id='1' kind='x'>one</b><b id='2' kind='y'>two<c>deep</c></b></a>"
				+ "<a><b id='3' kind='x'>three</b></a><B>upper<b>inner</b></B><a><b id='4'>four</b></a></root>" );
			XmlSimplePathProvider provider = new XmlSimplePathProvider( doc.DocumentElement );
			provider.SetPath( path );
			return provider;
		}

		private static string Ids( XmlNodeList nodes )
		{
			string ids = "";
			foreach( XmlNode node in nodes )
				ids += node.Attributes["id"].Value;
			return ids;
		}

		[Fact]
		public void PathSkipsEmptySegmentsAndAnswersNullWhenNothingMatches()
		{
			// Empty segments are skipped, so this is a/b and finds all four b in document order.
			Assert.Equal( "1234", Ids( Provider( "/a//b/" ).SelectNodePath() ) );
			// Finding nothing gives null rather than an empty list.
			Assert.Null( Provider( "a/z" ).SelectNodePath() );
			Assert.Null( Provider( "" ).SelectNodePath() );
		}

		[Fact]
		public void AttributeLookupsMatchExactValues()
		{
			Assert.Equal( "13", Ids( Provider( "a/b" ).SelectByAttribute( "kind", "x" ) ) );
			Assert.Equal( "2", Provider( "a/b" ).FirstByAttribute( "id", "2" ).Attributes["id"].Value );
			// Values match case-sensitively, so X finds nothing.
			Assert.Null( Provider( "a/b" ).SelectByAttribute( "kind", "X" ) );
			Assert.Null( Provider( "a/b" ).FirstByAttribute( "id", "9" ) );
		}

		[Fact]
		public void FiltersIncludeAndExcludeOnAttributesTextAndChildPaths()
		{
			XmlSimplePathProvider provider = Provider( "a/b" );
			// Keeps only nodes whose kind attribute matches, here b 1 and b 3.
			provider.AddFilter( new Filter( "", new Regex( "^x$" ), FilterCompareType.Include, "kind" ) );
			Assert.Equal( "13", Ids( provider.SelectNodes() ) );

			provider = Provider( "a/b" );
			provider.AddFilter( new Filter( "", new Regex( "^x$" ), FilterCompareType.Exclude, "kind" ) );
			// Excluding kind x leaves b 2 and b 4; only b 2's text starts with two.
			provider.AddFilter( new Filter( "", new Regex( "^two" ), FilterCompareType.Include ) );
			Assert.Equal( "2", Ids( provider.SelectNodes() ) );

			provider = Provider( "a/b" );
			provider.AddFilter( new Filter( "c", new Regex( "deep" ), FilterCompareType.Include ) );
			Assert.Equal( "2", Ids( provider.SelectNodes() ) );

			// A child path that finds nothing fails the filter, Exclude or not.
			provider = Provider( "a/b" );
			// b 2 does have c with deep, so Exclude drops it too and nothing is left.
			provider.AddFilter( new Filter( "c", new Regex( "deep" ), FilterCompareType.Exclude ) );
			Assert.Null( provider.SelectNodes() );

			Assert.Equal( "1234", Ids( Provider( "a/b" ).SelectNodes() ) );
		}

		[Fact]
		public void TagLookupsIgnoreCaseAndFindNestedTags()
		{
			// Tag names match whatever their case, at any depth: b 1, 2, 3, B, the inner b and b
			// 4.
			XmlNodeList tags = Provider( "" ).SelectByNodeTag( "b" );
			Assert.Equal( 6, tags.Count );
			Assert.Equal( "B", tags[3].Name );
			Assert.Equal( "inner", tags[4].InnerText );
			// Values too ignore case, so ONE finds b 1.
			Assert.Equal( "1", Ids( Provider( "" ).SelectByNodeTagValue( "B", "ONE" ) ) );
			// Unlike SelectNodePath, an empty result here is a list with no nodes.
			Assert.Equal( 0, Provider( "" ).SelectByNodeTag( "z" ).Count );
		}
	}
}
