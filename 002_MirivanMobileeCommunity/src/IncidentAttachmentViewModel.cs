/*
 * Holds one attachment for an incident report: a display name, a file path and its type.
 */
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public class IncidentAttachmentViewModel : ReactiveObject
	{
		string _name;

		public string Name {
			get { return _name; }
			// RaiseAndSetIfChanged only notifies when the new name differs from the current one.
			set { this.RaiseAndSetIfChanged(ref this._name, value); }
		}

		string _filePath;

		public string FilePath {
			get { return _filePath; }
			set { this.RaiseAndSetIfChanged(ref this._filePath, value); }
		}

		IncidentAttachmentType _attachmentType;

		public IncidentAttachmentType AttachmentType {
			get { return _attachmentType; }
			set { this.RaiseAndSetIfChanged(ref this._attachmentType, value); }
		}
	}
}
