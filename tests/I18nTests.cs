/*
 * Checks the order in which Translate finds a string. It tries the preferred language's file in
 * the working directory, then default.i18n there, then the key itself. With no working directory
 * it falls back to the bundled i18n assets.
 */
using System.IO;
using Android.Content;
using Android.Content.Res;
using i18nNet;
using Xunit;

public class I18nTests
{
	[Fact]
	public void LooksUpTheLanguageFileThenDefaultThenTheKey ()
	{
		var dir = Directory.CreateTempSubdirectory ().FullName;
		File.WriteAllText (Path.Combine (dir, "de.i18n"), "{\"hello\":\"Hallo\"}");
		File.WriteAllText (Path.Combine (dir, "default.i18n"), "{\"hello\":\"Hello\",\"bye\":\"Bye\"}");
		// The assets point at a folder that does not exist, so only the working directory's files
		// can answer.
		i18n.Context = new Context { Assets = new AssetManager (Path.Combine (dir, "none")) };
		i18n.WorkingDirectory = dir;

		i18n.PreferredLanguage = "de";
		Assert.Equal ("Hallo", "hello".Translate ());
		Assert.Equal ("missing", "missing".Translate ());
		Assert.Equal ("bye", "bye".Translate ()); // the language file wins whole, no merge with default

		i18n.PreferredLanguage = "it";
		// There is no it.i18n, so default.i18n answers.
		Assert.Equal ("Bye", "bye".Translate ());
	}

	[Fact]
	public void FallsBackToTheBundledAssetsWithoutAWorkingDirectory ()
	{
		var assets = Directory.CreateTempSubdirectory ().FullName;
		Directory.CreateDirectory (Path.Combine (assets, "i18n"));
		File.WriteAllText (Path.Combine (assets, "i18n", "default.i18n"), "{\"hello\":\"Hi\"}");
		i18n.Context = new Context { Assets = new AssetManager (assets) };
		// There is no xx file, so the bundled default file answers.
		i18n.PreferredLanguage = "xx";
		i18n.WorkingDirectory = null;

		Assert.Equal ("Hi", "hello".Translate ());
	}
}
