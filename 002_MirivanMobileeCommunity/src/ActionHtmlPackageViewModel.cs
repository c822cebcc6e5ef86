/*
 * Downloads a zipped HTML package for a game action, extracts it into a folder named after the
 * action id under the app cache directory, and gives the view a file URI for the first index.html
 * found there. Loader, status text and the choice between the package view and the conclusion view
 * are exposed as observable properties. Win records and saves a correct answer and then shows the
 * success popup; Lose only shows the retry popup.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// ViewModel for an HTML package.
    /// </summary>
    public class ActionHtmlPackageViewModel : ActionViewModel
	{
		private bool _showLoader;
		private bool _showHtmlPackage;
		private bool _showConclusion;
		private string _status;

		private string _indexFilePath;
		private string _zipUrl;
		private string _dirPath;

        public bool ShowLoader
		{
			get { return _showLoader; }
			set { this.RaiseAndSetIfChanged ( ref _showLoader, value); }
		}

		public bool ShowHtmlPackage
		{
			get { return _showHtmlPackage; }
			set { this.RaiseAndSetIfChanged ( ref _showHtmlPackage, value); }
		}

		public bool ShowConclusion
		{
			get { return _showConclusion; }
			set { this.RaiseAndSetIfChanged ( ref _showConclusion, value); }
		}

		public string Status
		{
			get { return _status; }
			set { this.RaiseAndSetIfChanged ( ref _status, value); }
		}

		public string Conclusion {get; set;}
		public string ConclusionImageUrl {get; set;}
		/// <summary>
		/// Hides the base Action; the constructor assigns the same GameAction that the base
		/// constructor stores, so base.Action in Win refers to that same object.
		/// </summary>
		public new GameAction Action {get; set;}
		
		
		public ActionHtmlPackageViewModel (GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null) : base (action, actionDesignVM, router)
		{
			Action = action;
			
			Conclusion = action.Conclusion;
			
			_zipUrl = action.Data;
			_dirPath = Path.Combine(MobileDirectory.AppCacheDirectory, action.Id);
			
			// An action already answered correctly opens straight on its conclusion, and the
			// package view is shown only otherwise.
			ShowConclusion = action.AnsweredCorrectly;
			ShowHtmlPackage = !ShowConclusion;
			
			Directory.CreateDirectory(_dirPath);
			ConclusionImageUrl = Action.ConclusionPictureUrl;
		}
		
		/// <summary>
		/// Returns a file URI to index.html, or null on any failure. On failure Status holds the
		/// translated no_content text and the exception message is logged. ShowLoader is reset on
		/// both paths.
		/// </summary>
		public async Task<Uri> LoadAsync ()
		{
			_indexFilePath = LookForIndexHtml(_dirPath);
			
			Uri uri = null;

			ShowLoader = true;
			Status = "downloading".Translate();

			try 
			{
				// Content already extracted is reused, so downloading and unzipping happen only
				// when the folder holds no index.html.
				if (_indexFilePath == null)
				{
					var zipPath = await LoadZip();
					
					Status = "loading".Translate();
					
					Directory.CreateDirectory(_dirPath);

					await Task.Run (delegate {
						CVZipHelper.Unzip(zipPath, _dirPath);
					});
					
					File.Delete(zipPath);
					
					_indexFilePath = LookForIndexHtml(_dirPath);
					
					if (_indexFilePath == null)
					{
						throw new System.Exception ("No index.html");
					}
				}
				
				uri = new Uri("file://" + _indexFilePath);
				Status = "";
			}
			catch (System.Exception e) 
			{
				CVLog.Debug (e.Message);
				Status = "no_content".Translate ();
			}

			ShowLoader = false;
			return uri;
		}
		
		#region Completion methods
		public void Win()
		{
			ShowConclusion = true;
			ShowHtmlPackage = false;
			base.Action.AnsweredCorrectly = true;

			base.Action.Save();
			ShowValidationPopup(true);
		}
		
		public void Lose()
		{
			ShowValidationPopup(false);
		}
		#endregion
		
		
		
		#region Private methods
		private void ShowValidationPopup(bool valid)
		{
			var message = "bravo_html_package".Translate();
			
			if(MiniGameViewModel.Customize.CustomBravoMessage != null)
			{
				message = MiniGameViewModel.Customize.CustomBravoMessage(this, message);
			}
			
			var messageToDisplay = valid ? message : "try_again_html_package".Translate();
			
			UserError.Throw(new UserError("", messageToDisplay, new IRecoveryCommand[] 
			{
				new RecoveryCommand("ok".Translate()) { IsCancel = true, RecoveryResult = RecoveryOptionResult.CancelOperation }
			}));
			
		}
		/// <summary>
		/// Searches depth-first: files directly in dir are checked before any subdirectory, and the
		/// first subdirectory in enumeration order that yields a match wins. Returns null when dir
		/// does not exist or no file is named exactly index.html.
		/// </summary>
		private string LookForIndexHtml (string dir)
		{
			string indexFilePath = null;
			
			if (Directory.Exists (dir)) 
			{
				indexFilePath = Directory.EnumerateFiles (dir).FirstOrDefault( f => Path.GetFileName (f) == "index.html");
				
				if (indexFilePath == null)
				{
					foreach (var directory in Directory.EnumerateDirectories(dir))
					{
						indexFilePath = LookForIndexHtml (directory);
						
						if (indexFilePath != null)
						{
							break;
						}
					}
				}
			}
			
			return indexFilePath;
		}
		
		/// <summary>
		/// Returns the cached file for the URL if it is already on disk. Otherwise it reads the
		/// whole response into memory and writes it to a new GUID-named .zip in the temporary
		/// directory. A non-success HTTP status throws, and LoadAsync reports that as no_content.
		/// </summary>
		private async Task<string> LoadZip ()
		{
			string zipPath = CVCache.SharedCache.CachePathForUrl (_zipUrl);

			if (File.Exists (zipPath))
			{
				return zipPath;
			}


			using (var client = new HttpClient ()) 
			{
				var result = await client.GetAsync (_zipUrl);

				result.EnsureSuccessStatusCode ();

				var zipTempPath = Path.Combine (Mirivan.Mobile.Toolkit.MobileDirectory.AppTemporaryDirectory,Guid.NewGuid()+".zip");
				Directory.CreateDirectory(Path.GetDirectoryName(zipTempPath));

				var fileBuffer = await result.Content.ReadAsByteArrayAsync();

				File.WriteAllBytes (zipTempPath, fileBuffer);

				return zipTempPath;
			}
		}
		#endregion
	}

}
