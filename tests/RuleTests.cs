/*
 * Checks that Sub returns the content up to the matching end tag, counting nested same-named tags
 * whatever their case, and that an unparsable comment date becomes DateTime.MinValue.
 */
using System;
using Xunit;

namespace expot_ts
{
	public class CRuleTest
	{
		[Fact]
		public void SubSpansNestedElementsOfOneNameAndIsNullWithoutItsTag()
		{
			CMyHtmlPerser p = new CMyHtmlPerser( "<div class=\"a\">x<DIV>y</DIV>z</div><p>w</p>" );

			Assert.Equal( "x<DIV>y</DIV>z", p.Sub( "<div class=\"a\">" ) );
			Assert.Null( p.Sub( "<span>" ) );
		}

		[Fact]
		public void CommentDateThatDoesNotParseIsMinValue()
		{
			CComment c = new CComment( "hanako", "body", "Sunday, January 16, 2005 8:05 XX", "101" );

			Assert.Equal( DateTime.MinValue, c.Date );
		}
	}
}
