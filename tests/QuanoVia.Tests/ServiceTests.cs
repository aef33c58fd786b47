/*
 * Tests the web service's methods by posting form fields to them and parsing the XML they return.
 * The search tests compare sorted ISBNs taken from the Details rows. The order tests open their
 * own SQLite connection to the same database file, empty DTOrders before each test, and seed rows
 * directly. They then check the order numbers the service hands out and the rows it stores.
 */
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

namespace QuanoVia.Tests;

// Every test calls Service1 over HTTP POST, as `./run.sh test` serves it: nginx, fastcgi-mono-server4,
// Mono's SqlClient and the SQL Server stand-in, on a new DTDB (path in $DTDB) holding tests/catalog.sql.
static class Service
{
	/// <summary>
	/// The trailing slash keeps Service1.asmx in the path, so a method name resolves to
	/// Service1.asmx/&lt;method&gt;.
	/// </summary>
	static readonly HttpClient client = new() { BaseAddress = new Uri("http://127.0.0.1:8080/Service1.asmx/") };

	public static XElement Call(string method, Dictionary<string, string> fields = null)
	{
		// A null field set posts an empty form, and .Result blocks until the reply arrives.
		var response = client.PostAsync(method, new FormUrlEncodedContent(fields ?? [])).Result;
		Assert.True(response.IsSuccessStatusCode, response.Content.ReadAsStringAsync().Result);
		return XElement.Parse(response.Content.ReadAsStringAsync().Result);
	}
}

public class SearchTests
{
	/// <summary>
	/// Elements are matched by local name so that namespaces don't matter, and the ISBNs are sorted
	/// so that the order of the service's rows doesn't matter.
	/// </summary>
	static string[] Isbns(XElement dataSet) => dataSet.Descendants().Where(e => e.Name.LocalName == "Details")
		.Select(e => e.Elements().First(c => c.Name.LocalName == "ISBNNo").Value).Order().ToArray();

	[Fact]
	public void SearchALL_returns_every_book() =>
		Assert.Equal(["0140439005", "0141439513", "0198526636"], Isbns(Service.Call("SearchALL")));

	[Fact]
	public void SrchISBN_returns_the_book_of_that_ISBN() =>
		Assert.Equal(["0198526636"], Isbns(Service.Call("SrchISBN", new() { ["ISBN"] = "0198526636" })));

	[Fact]
	public void SrchAuthor_returns_the_books_of_that_author() =>
		Assert.Equal(["0140439005", "0141439513"], Isbns(Service.Call("SrchAuthor", new() { ["Author"] = "Jane Austen" })));

	[Fact]
	public void SrchCategory_returns_the_books_of_that_category() =>
		Assert.Equal(["0198526636"], Isbns(Service.Call("SrchCategory", new() { ["Catalog"] = "Science" })));

	[Fact]
	public void SrchTitle_returns_the_books_of_that_title() =>
		Assert.Equal(["0140439005"], Isbns(Service.Call("SrchTitle", new() { ["BkTitle"] = "Emma" })));

	[Fact]
	public void A_search_that_matches_nothing_gives_an_empty_Details_table()
	{
		var dataSet = Service.Call("SrchAuthor", new() { ["Author"] = "Nobody" });
		// With no rows, Details can only be found as an element declared in the returned schema,
		// so the test checks for it there.
		Assert.Contains(dataSet.Descendants(), e => e.Name.LocalName == "element" && (string)e.Attribute("name") == "Details");
		Assert.Empty(Isbns(dataSet));
	}
}

public class OrderTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so the constructor clears DTOrders before every
	/// test.
	/// </summary>
	readonly SqliteConnection db = new("Data Source=" + Environment.GetEnvironmentVariable("DTDB"));

	public OrderTests()
	{
		db.Open();
		Sql("DELETE FROM DTOrders");
	}

	List<object[]> Sql(string sql)
	{
		using var reader = new SqliteCommand(sql, db).ExecuteReader();
		var rows = new List<object[]>();
		while (reader.Read())
		{
			rows.Add(new object[reader.FieldCount]);
			reader.GetValues(rows[^1]);
		}
		return rows;
	}

	// Stores orders numbered on from those stored (O0001 first) up to the given number.
	void Store(int last)
	{
		Sql("BEGIN");
		// Numbering starts after the row count, which assumes that the stored numbers run unbroken
		// from O0001. For example, after Store(9), Store(99) adds O0010 through O0099, all in one
		// transaction.
		for (var i = Sql("SELECT * FROM DTOrders").Count + 1; i <= last; i++)
		{
			using var command = new SqliteCommand("INSERT INTO DTOrders VALUES ('0140439005', @OrderNo, '2026-12-01', 'A', 'B', NULL, 'C', 'D', 'E', 'F', 'Visa', '1')", db);
			command.Parameters.AddWithValue("@OrderNo", $"O{i:D4}");
			command.ExecuteNonQuery();
		}
		Sql("COMMIT");
	}

	static Dictionary<string, string> Order(string isbn, string date) => new()
	{
		["ISBN"] = isbn, ["DateOrder"] = date, ["CustName"] = "Ann Reader", ["CustAddr1"] = "1 Main St", ["CustAddr2"] = "Flat 2",
		["CustCity"] = "Springfield", ["CustState"] = "IL", ["OrdBy"] = "Ann", ["OrdStat"] = "Pending", ["CardType"] = "Visa", ["CardNum"] = "4111111111111111",
	};

	[Fact]
	public void GenerateOrder_numbers_the_order_after_the_highest_stored_in_four_digits()
	{
		foreach (var (stored, next) in new[] { (0, "O0001"), (9, "O0010"), (99, "O0100"), (999, "O1000") })
		{
			Store(stored);
			Assert.Equal(next, Service.Call("GenerateOrder").Value);
		}
		// This leaves 998 rows, with O0999 still the highest, and the answer stays O1000. The
		// number therefore follows the highest stored order and not the row count.
		Sql("DELETE FROM DTOrders WHERE OrderNo = 'O0001'");
		Assert.Equal("O1000", Service.Call("GenerateOrder").Value);
	}

	[Fact]
	public void AcceptDetails_stores_each_order_under_the_next_number()
	{
		Assert.Equal("Record Inserted!!", Service.Call("AcceptDetails", Order("0140439005", "2026-12-15")).Value);
		Assert.Equal("Record Inserted!!", Service.Call("AcceptDetails", Order("0198526636", "2026-12-16")).Value);
		var rows = Sql("SELECT * FROM DTOrders ORDER BY OrderNo");
		// The card number is stored masked to its last four digits, and the date comes back with a
		// midnight time part.
		Assert.Equal(["0140439005", "O0001", "2026-12-15 00:00:00", "Ann Reader", "1 Main St", "Flat 2", "Springfield", "IL", "Ann", "Pending", "Visa", "************1111"], rows[0]);
		Assert.Equal(["0198526636", "O0002", "2026-12-16 00:00:00"], rows[1][..3]);
		Assert.Equal("O0003", Service.Call("GenerateOrder").Value);
		// Once O9999 is stored, the next number is O10000, so four digits is a minimum width, not
		// a limit.
		Store(9999);
		Assert.Equal("Record Inserted!!", Service.Call("AcceptDetails", Order("0140439005", "2026-12-17")).Value);
		Assert.Equal("2026-12-17 00:00:00", Sql("SELECT DateofOrder FROM DTOrders WHERE OrderNo = 'O10000'").Single()[0]);
	}

	[Fact]
	public void AcceptDetails_that_fails_answers_Not_Inserted_and_stores_nothing()
	{
		Assert.StartsWith("Record Not Inserted due to the following reason: ", Service.Call("AcceptDetails", Order("0140439005", "no date")).Value);
		Assert.Empty(Sql("SELECT * FROM DTOrders"));
		// Orders sent at once: each number is stored once, and only the orders answered as inserted.
		string[] isbns = ["0140439005", "0141439513", "0198526636"];
		// Six calls made at once may be given the same number. The test accepts the UNIQUE
		// failures this causes, but it requires one stored row for each answer that reports an
		// insert.
		var answers = Enumerable.Range(0, 6).AsParallel().WithDegreeOfParallelism(6)
			.Select(i => Service.Call("AcceptDetails", Order(isbns[i % 3], "2026-12-15")).Value).ToArray();
		var numbers = Sql("SELECT OrderNo FROM DTOrders").Select(row => row[0]).ToArray();
		Assert.Equal(numbers.Length, numbers.Distinct().Count());
		Assert.Equal(answers.Count(answer => answer == "Record Inserted!!"), numbers.Length);
		Assert.All(answers.Where(answer => answer != "Record Inserted!!"), answer => Assert.Contains("UNIQUE constraint failed", answer));
	}
}
