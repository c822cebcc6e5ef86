/*
 * Copies one bundled asset to a file path, replacing any file already at that path.
 */
using System;
using Android.Content.Res;
using Mirivan;
using System.IO;

namespace Mirivan.Mobile.Toolkit
{
	public static class AssetManager_Extensions
	{
		public static void CopyFile(this AssetManager self, string assetsPath, string destPath)
		{
			// Both streams are closed even if opening the destination or the copy throws.
			using (Stream assetsStream = self.Open(assetsPath))
			using (var tempFileStream = new FileStream(destPath, FileMode.Create))
			{
				assetsStream.CopyTo(tempFileStream);
			}
		}
	}
}
