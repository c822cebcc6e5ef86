/*
 * Contract for a repository of Form objects that fetches one form by id and submits a response
 * with a position, field answers and attachment file paths, reporting both results through
 * observables.
 */
using System;
using System.Collections.Generic;
using Mirivan.Mobile.eCommunity.Domain.Forms;
using System.Threading;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity.Domain.Forms
{
	public interface IForms : IRepository<Form>
	{
		/// <summary>
		/// freshCondition has no default and must always be given; timeout defaults to
		/// TimeSpan.Zero and ct to a token that never cancels.
		/// </summary>
		IObservable<Form> GetWithId (string formId, TimeSpan freshCondition, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken));

		/// <summary>
		/// The result is a stream of CVWebClientProgressInformation, and only timeout and ct have
		/// defaults.
		/// </summary>
		IObservable<CVWebClientProgressInformation> SendResponse (string formId,
		                                                          CVLocationCoordinate2D position,
		                                                          Dictionary<string, string> fieldsResponses,
		                                                          IEnumerable<string> attachmentsFilePaths,
		                                                          bool saveOffline,
		                                                          string titleFieldKey,
		                                                          TimeSpan timeout = default(TimeSpan),
		                                                          CancellationToken ct = default(CancellationToken));
	}
}
