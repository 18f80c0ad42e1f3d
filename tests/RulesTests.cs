// The rules the game rests on: the tables' CSV form and the one AES scheme of the game and its server.
using Xunit;

public class RulesTests
{
	[Fact]
	public void CsvKeepsQuotedCommasQuotesAndLineBreaksAndSkipsEmptyLines()
	{
		// The BOM is dropped, CRLF and LF both end a row, and the empty line is skipped. Doubled
		// quotes become one quote, and a line break inside quotes is kept.
		string[][] rows = CsvParser2.Parse("\uFEFFid,text\r\n1,\"a, \"\"b\"\"\nc\"\n\n2,plain\n");
		Assert.Equal(3, rows.Length);
		Assert.Equal(new[] { "id", "text" }, rows[0]);
		Assert.Equal("a, \"b\"\nc", rows[1][1]);
		Assert.Equal(new[] { "2", "plain" }, rows[2]);
	}

	[Fact]
	public void TheGameAndTheServerShareOneAesScheme()
	{
		using (Game game = new Game())
		{
			// Non-ASCII text and a comma must survive both ways.
			string sent = GameData.Instance.AES_encrypt("한글 1,000");
			Assert.Equal("한글 1,000", GameServer.Crypto.Decrypt(sent));
			Assert.Equal("42", GameData.Instance.AES_decrypt(GameServer.Crypto.Encrypt("42")));
		}
	}
}
