/*
 * Sends an image's cached file to the like-factory endpoint of the ECommunity client from DI. It
 * returns that client's upload-progress stream.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Threading;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using System.Runtime.CompilerServices;







namespace Mirivan.Mobile.eCommunity
{
    public static class LikeFactories
    {
        #region Pictures
        /// <summary>
        /// The cancellation token is accepted but not passed on. Only image.CachePath reaches the
        /// client.
        /// </summary>
        public static IObservable<CVWebClientProgressInformation> UploadPictureToFacebook (CVImage image, CancellationToken ct)
        {
            var client = DI.GetService<IECommunityClient>();

            return client.SendPictureToLikeFactory (image.CachePath);
        }
        #endregion
    }
}
