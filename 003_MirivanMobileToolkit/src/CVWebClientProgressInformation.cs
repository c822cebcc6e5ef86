/*
 * Describes the state of a web transfer. A base record holds completion, error, identifier and
 * status text, and upload and download variants compute Progress from byte counters. Progress is a
 * fraction in the variants and fixed at 1 in the base.
 */
using System;

namespace Mirivan.Mobile.Toolkit
{
	public class CVWebClientProgressInformation
	{
		public bool IsFinish { get; set; }
		public CVHumanException Error { get; set; }
		public object Identifier { get; set; }
		public string StatusLocalizedDescription { get; set; }
		/// <summary>
		/// The base has no byte counts, so it always reports complete.
		/// </summary>
		public virtual float Progress { get { return 1f; } }

		/// <summary>
		/// A finished transfer with an Error set counts as failed, and an unfinished one is never a
		/// success.
		/// </summary>
		public bool IsSuccess {
			get
			{
				return IsFinish && Error == null;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[CVWebClientProgressInformation: IsFinish={0}, Error={1}, Identifier={2}, LocalizedDescription={3}, Progress={4}]", IsFinish, Error, Identifier, StatusLocalizedDescription, Progress);
		}
	}
	public class CVWebClientUploadProgressInformation : CVWebClientProgressInformation
	{
		public long BytesSent { get; set; }
		public long TotalBytesSent { get; set; }
		public long TotalBytesExpectedToSend { get; set; }

		/// <summary>
		/// A zero total reports 1 instead of dividing by zero. Example: 512 of 2048 bytes sent
		/// gives 0.25.
		/// </summary>
		public override float Progress {
			get
			{
				if (TotalBytesExpectedToSend == 0) { return 1f; }
				return (float)TotalBytesSent / (float)TotalBytesExpectedToSend;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[CVWebClientUploadProgressInformation: BytesSent={0}, TotalBytesSent={1}, TotalBytesExpectedToSend={2}, Progress={3}, Base={4}]", BytesSent, TotalBytesSent, TotalBytesExpectedToSend, Progress, base.ToString ());
		}
	}

	public class CVWebClientDownloadProgressInformation : CVWebClientProgressInformation
	{
		public long BytesWritten { get; set; }
		public long TotalBytesWritten { get; set; }
		public long TotalBytesExpectedToWrite { get; set; }
		public string DownloadedFilePath { get; set; }

		/// <summary>
		/// Same rule as for uploads, using written bytes.
		/// </summary>
		public override float Progress {
			get
			{
				if (TotalBytesExpectedToWrite == 0) { return 1f; }
				return (float)TotalBytesWritten / (float)TotalBytesExpectedToWrite;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[CVWebClientDownloadProgressInformation: BytesWritten={0}, TotalBytesWritten={1}, TotalBytesExpectedToWrite={2}, Progress={3}, DownloadedFilePath={4}, Base={5}]", BytesWritten, TotalBytesWritten, TotalBytesExpectedToWrite, Progress, DownloadedFilePath, base.ToString ());
		}
	}
}
