/*
 * Tests how CSS text becomes style sheets. Each test parses text into a new document's sheet and
 * reads back selector styles and their values. The tests cover plain values, modifier selectors
 * such as :hover taking what their base gives, a static default sheet feeding a document's sheet,
 * comma groups, comments and unfinished input.
 */
using PowerUI;
using PowerUI.Css;
using Xunit;

public class CssTests
{
	/// <summary>
	/// Every test but the default-sheet one parses through here, so each starts with World.Reset
	/// and the own sheet of a new Document.
	/// </summary>
	static StyleSheet Parse(string css)
	{
		World.Reset();
		StyleSheet sheet = new Document().Style;
		sheet.ParseCss(css);
		return sheet;
	}

	[Fact]
	public void PlainRulesKeepTheirValuesAsWritten()
	{
		// The input mixes tabs, newlines, a two-value margin and a doubled space inside quotes.
		// The checks show that the quoted space is kept, !important is noted, and the margin reads
		// as a Point whose second value is 4px.
		StyleSheet sheet = Parse("body {\n\tcolor: #fff;\n\tfont-size:12px;\n\tmargin:0 4px;\n\tfont-family:\"Open  Sans\" !important;\n}\np{width:50%;}");
		SelectorStyle body = sheet.GetStyleBySelector("body");
		Assert.Equal("#fff", body["color"].Text);
		Assert.Equal(ValueType.Color, body["color"].Type);
		Assert.Equal(12, body["font-size"].PX);
		Assert.Equal(ValueType.Point, body["margin"].Type);
		Assert.Equal(4, body["margin"].InnerValues[1].PX);
		Assert.Equal("Open  Sans", body["font-family"].Text);
		Assert.True(body["font-family"].Important);
		Assert.Equal(ValueType.Percentage, sheet.GetStyleBySelector("p")["width"].Type);
		// A selector without any :modifier rules gives null here, not an empty list.
		Assert.Null(sheet.GetModifiers("body"));
	}

	[Fact]
	public void ModifiersInheritTheirBaseAndKeepTheirOwnValues()
	{
		StyleSheet sheet = Parse("a{color:red;text-decoration:none;} a:HOVER{color:blue;} b:active{color:green;} b{color:black;font-size:2em;}");
		SelectorStyle hover = sheet.GetStyleBySelector("a:hover");
		Assert.Equal("blue", hover["color"].Text);
		Assert.Equal("none", hover["text-decoration"].Text);
		Assert.Equal("red", sheet.GetStyleBySelector("a")["color"].Text);
		// The selector a:HOVER is found as a:hover, and it is the only modifier listed under a.
		Assert.Same(hover, Assert.Single(sheet.GetModifiers("a")));

		// A base written after its modifier gives only what the modifier lacks.
		SelectorStyle active = sheet.GetStyleBySelector("b:active");
		Assert.Equal("green", active["color"].Text);
		Assert.Equal("2em", active["font-size"].Text);
	}

	[Fact]
	public void DefaultSheetGivesItsRulesToPlainSelectorsOnly()
	{
		World.Reset();
		// The default sheet is static and is set before the second Document is made, whose sheet
		// then draws on it.
		Document.DefaultStyleSheet = new Document().Style;
		Document.DefaultStyleSheet.ParseCss("*{color:black;} a{font-size:10px;} a:hover{text-decoration:underline;}");
		StyleSheet sheet = new Document().Style;
		sheet.ParseCss("a{display:block;} a:hover{display:inline;} html{margin:0;}");
		SelectorStyle a = sheet.GetStyleBySelector("a");
		Assert.Equal("black", a["color"].Text);
		Assert.Equal(10, a["font-size"].PX);
		SelectorStyle hover = sheet.GetStyleBySelector("a:hover");
		Assert.Equal("underline", hover["text-decoration"].Text);
		Assert.Equal("inline", hover["display"].Text);
		// The default sheet has *{color:black;}, yet html gets no color while a does.
		Assert.Null(sheet.GetStyleBySelector("html")["color"]);
	}

	[Fact]
	public void CommaGroupsShareTheRule()
	{
		StyleSheet sheet = Parse("h1, h2,h3:hover {margin:2px;} h2{color:red;}");
		foreach (string selector in new[] { "h1", "h2", "h3:hover" })
			Assert.Equal(2, sheet.GetStyleBySelector(selector)["margin"].PX);
		// The later h2 rule adds color to h2 alone, and h1 from the same group stays without it.
		Assert.Null(sheet.GetStyleBySelector("h1")["color"]);
		Assert.Equal("red", sheet.GetStyleBySelector("h2")["color"].Text);
	}

	[Fact]
	public void CommentsAreSkipped()
	{
		// Comments sit before a selector, between values inside the block, and unclosed at the
		// end. A count of 2 properties shows that the commented x:y was not read.
		StyleSheet sheet = Parse("/* head { color:red; } */ p { /* note */ color: red; /* x:y; */ width : 3px; }/*end");
		Assert.Null(sheet.GetStyleBySelector("head"));
		SelectorStyle p = sheet.GetStyleBySelector("p");
		Assert.Equal(2, p.Properties.Count);
		Assert.Equal("red", p["color"].Text);
		Assert.Equal(3, p["width"].PX);

		// A comment on its own line between two rules must not swallow the rule that follows it.
		sheet = Parse("a{color:red;}\n/* c */\nb{color:blue;}");
		Assert.Equal("blue", sheet.GetStyleBySelector("b")["color"].Text);
	}

	[Fact]
	public void AnUnclosedBlockKeepsOnlyFinishedValues()
	{
		// The last value has no ; and the block has no }, so width is dropped while blue, ended by
		// ;, stays.
		StyleSheet sheet = Parse("a{color:red;} b{color:blue;width:4px");
		Assert.Equal("red", sheet.GetStyleBySelector("a")["color"].Text);
		SelectorStyle b = sheet.GetStyleBySelector("b");
		Assert.Equal("blue", b["color"].Text);
		Assert.Null(b["width"]);

		// After the stray <style> text no later rule is read, so b is absent.
		sheet = Parse("a{color:red;}<style>b{color:blue;}");
		Assert.Null(sheet.GetStyleBySelector("b"));
	}
}
