/*
 * Loads onboarding pages from tutorial.json in the app resources and tracks through a stored
 * preference whether the user has seen them. NeedToDisplayTutorial is true only when that flag is
 * unset and the file parses to at least one page; SetViewed sets the flag.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Mirivan.Mobile.Toolkit;
using Newtonsoft.Json;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	public class Tutorial
	{
		#region Properties


		[DataMember(Name = "pages")]
		public List<string> Pages { get; set; }



		#endregion


		#region Constructor
		public Tutorial ()
		{

		}
		#endregion


		#region Functions

		public static Boolean NeedToDisplayTutorial()
		{
			Boolean result = false;

			if(CVUserPreferences.Instance.GetBoolForKey("tutorial_already_seen", false))
				result = false;
			else
			{
				Tutorial tuto = Tutorial.FromAppResources();

				result = tuto != null && tuto.Pages != null && tuto.Pages.Count > 0;
			}

			return result;
		}

		public static void SetViewed()
		{
			CVUserPreferences.Instance.SetValueForKey("tutorial_already_seen", true);
		}

		public static Tutorial FromAppResources()
		{
			string path = Path.Combine(MobileDirectory.AppResourcesDirectory, "tutorial.json");

			Tutorial result = null;

			// A missing or unparsable file gives null; parse errors are logged as a warning and
			// not rethrown.
			if(System.IO.File.Exists(path))
			{
				try
				{
					result = JsonConvert.DeserializeObject<Tutorial>(System.IO.File.ReadAllText(path));
				}
				catch (Exception ex)
				{
					CVLog.Warning("Cannot parse tutorial.json file. It is malformatted, look at the specs !" + ex.Message);
				}
			}

			return result;
		}

		#endregion
	}
}
