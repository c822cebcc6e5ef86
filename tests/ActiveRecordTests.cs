/*
 * Runs the ActiveRecord.Mobile model layer against a Note table. Each test gets a fresh database
 * file in its own temp folder, then saves, finds, counts, queries and deletes Notes through the
 * static members Note inherits from ActiveModel<Note>.
 */
using System.IO;
using System.Linq;
using ActiveRecord.Mobile;
using SQLite;
using Xunit;

[ActiveDatabase ("Tests.Notes")]
public class Note : ActiveModel<Note>
{
	[PrimaryKey]
	public string Id { get; set; }
	public string Text { get; set; }
	public int Rank { get; set; }
}

public class ActiveRecordTests
{
	public ActiveRecordTests ()
	{
		var path = Path.Combine (Directory.CreateTempSubdirectory ().FullName, "notes.db3");
		// Binds the name in Note's ActiveDatabase attribute to this file. DeleteAll then empties
		// the table, and since xUnit builds a new instance of the test class for each test, every
		// test starts with no rows.
		ActiveDatabase.Create (path, "Tests.Notes", typeof (Note));
		Note.DeleteAll ();
	}

	[Fact]
	public void SavesFindsUpdatesAndDeletesARecord ()
	{
		Assert.True (new Note { Id = "a", Text = "first", Rank = 1 }.Save ());
		var found = Note.Find ("a");
		Assert.Equal ("first", found.Text);
		Assert.True (found.Exists);

		found.Text = "changed";
		Assert.True (found.Save ());
		Assert.Equal ("changed", Note.Find ("a").Text);
		Assert.Equal (1, Note.Count ());

		Assert.True (found.Delete ());
		Assert.Null (Note.Find ("a"));
	}

	[Fact]
	public void SavingANewObjectWithAnExistingKeyReplacesTheRow ()
	{
		new Note { Id = "a", Text = "first" }.Save ();
		// Saving a new object whose Id is already stored returns true and overwrites the row; it
		// does not fail on the primary key.
		Assert.True (new Note { Id = "a", Text = "second" }.Save ());
		Assert.Equal ("second", Note.Find ("a").Text);
		Assert.Equal (1, Note.Count ());
	}

	[Fact]
	public void QueriesAndBulkOperations ()
	{
		Note.InsertAll (Enumerable.Range (0, 45).Select (i => new Note { Id = "n" + i, Rank = i }));
		// n0 keeps its key, but its Rank becomes 100, so the count stays 45 and n0 falls outside
		// the rank ranges below.
		Note.InsertOrReplaceAll (new[] { new Note { Id = "n0", Rank = 100 } });

		Assert.Equal (45, Note.Count ());
		Assert.Equal (100, Note.Find ("n0").Rank);
		Assert.Equal (5, Note.Where (n => n.Rank >= 40 && n.Rank < 100).ToList ().Count);
		// The two predicates both hold only for ranks 10 to 19, so ten rows go. n0, at rank 100,
		// is spared, which leaves 35.
		Assert.Equal (10, Note.DeleteWhere (n => n.Rank < 20, n => n.Rank >= 10));
		Assert.Equal (35, Note.Count ());
		Assert.Equal (35, Note.DeleteAll ());
	}

	[Fact]
	public void AllReadsEveryRowBackInBatches ()
	{
		Note.InsertAll (Enumerable.Range (0, 45).Select (i => new Note { Id = "n" + i, Rank = i }));

		// take 0 gives every row here. batchSize 10 reads the 45 rows as five batches, the last
		// holding 5.
		var all = Note.AllOrderBy (n => n.Rank, take: 0, batchSize: 10);
		Assert.Equal (45, all.Count);
		Assert.Equal (44, all[44].Rank);
		Assert.Equal (0, all[0].Rank); // its batch was dropped by the FIFO and is read again
		Assert.Equal (Enumerable.Range (0, 45), all.Select (n => n.Rank));
		Assert.Equal (30, Note.All (take: 30).ToList ().Count);
		all.Dispose ();
	}
}
