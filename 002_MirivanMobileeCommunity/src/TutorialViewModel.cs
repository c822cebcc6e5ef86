/*
 * Holds a tutorial's pages as translated HTML strings and rebuilds them whenever the current
 * language changes. It also handles links clicked inside those pages. Only eCommunity contextual
 * Skip links are accepted, and clicking one navigates home.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirivan.Mobile.Toolkit;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public class TutorialViewModel : BaseViewModel, IECommunityContextualActionHandler
	{
		private IECommunityRouter _router;

		Tutorial _tutorial;
		public List<string> HTMLPages { get; protected set; }

		#region Constructor(s)
		public TutorialViewModel(Tutorial tutorial, IECommunityRouter router = null)
		{
			_tutorial = tutorial;

			HTMLPages = new List<string>();
			ReloadPages();

			// Pages are built before the router is resolved. ThrowIfNull fails construction when
			// neither the argument nor DI supplies a router.
			_router = router ?? DI.GetService<IECommunityRouter>().ThrowIfNull("router");

			var languagesViewModel = DI.GetService<ILanguagesViewModel>();

			// Refills the same list instance, so a holder of HTMLPages sees the new language
			// without getting a new list.
			var disposable = languagesViewModel.CurrentLanguageObs
				.Subscribe(_ => ReloadPages());
			RegisterDisposable(disposable);
		}

		private void ReloadPages()
		{
			HTMLPages.Clear();
			HTMLPages.AddRange(_tutorial.Pages.Select(p => p.Translate()));
		}
		#endregion

		#region IECommunityContextualActionHandler implementation
		/// <summary>
		/// Null, non-eCommunity, non-contextual or non-Skip links all return false.
		/// </summary>
		public bool CanHandleClickedContextualLink(Uri uri)
		{
			var canHandle = false;

			if (uri != null && uri.IsECommunity())
			{
				var commuASCIIUri = uri.ECommunityInfo();

				if (commuASCIIUri.IsContextual && commuASCIIUri.ContextualAction == ECommunityUriContextualAction.Skip)
					canHandle = true;
			}

			return canHandle;
		}

		/// <summary>
		/// Checks exactly what CanHandleClickedContextualLink checks, so a link it would refuse
		/// does nothing here.
		/// </summary>
		public void ContextualLinkClicked(Uri uri)
		{
			if (uri != null && uri.IsECommunity())
			{
				var commuASCIIUri = uri.ECommunityInfo();

				if (commuASCIIUri.IsContextual && commuASCIIUri.ContextualAction == ECommunityUriContextualAction.Skip)
					_router.NavigateToHome(animated: true);
			}
		}
		#endregion
	}
}
