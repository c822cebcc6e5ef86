/*
 * Holds one form attachment's name, file path and type, passing name and path through
 * ThrowIfNullOrWhiteSpace, and picks its icon: the file itself for a photo, a bundled sound image
 * for a sound, and no icon for any other type.
 */
using Mirivan.Mobile.Toolkit;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public class FormAttachmentViewModel
	{
		public FormAttachmentViewModel(string name, string filePath, FormAttachmentType type)
		{
			Name = name.ThrowIfNullOrWhiteSpace("name");
			FilePath = filePath.ThrowIfNullOrWhiteSpace("filePath");
			AttachmentType = type;

			switch (type) {
			case FormAttachmentType.Photo:
				Icon = CVImage.FromCache(filePath);
				break;
			case FormAttachmentType.Sound:
				Icon = CVImage.FromCache(CVAppResourcesUtil.PathFromFileName("form_attachment_sound_icon.png"));
				break;
			}
		}

		public CVImage Icon {
			get;
			private set;
		}

		public string Name {
			get;
			private set;
		}

		public string FilePath {
			get;
			private set;
		}

		public FormAttachmentType AttachmentType {
			get;
			private set;
		}
	}
}
