/*
 * Android backend for the share interface. It acts as a Java proxy for the delegate interface and
 * wraps a Java object created with itself as that delegate, forwarding each request by method
 * name.
 */
using System;
using UnityEngine;
using NatShareU.Docs;

namespace NatShareU.Platforms {

	public class NatShareAndroid : AndroidJavaProxy, INatShare {

		#region --Client API--

		public NatShareAndroid () : base("com.yusufolokoba.natshare.NatShareDelegate") {
			this.natshare = new AndroidJavaObject("com.yusufolokoba.natshare.NatShare", this);
		}

		bool INatShare.Share (byte[] pngData, ShareCallback callback) {
			// Only the latest callback is kept, so a second share call replaces the first one's
			// callback.
			this.callback = callback;
			return natshare.Call<bool>("shareImage", pngData);
		}

		bool INatShare.Share (string media, ShareCallback callback) {
			this.callback = callback;
			Uri mediaCreateResult;
			var mediaUri = Uri.TryCreate(media, UriKind.Absolute, out mediaCreateResult);
			// Strings that parse as absolute URIs are shared as media, and anything else, such as
			// plain words, is shared as text.
			return mediaUri ? natshare.Call<bool>("shareMedia", media) : natshare.Call<bool>("shareText", media);
		}

		bool INatShare.SaveToCameraRoll (byte[] pngData, string album) {
			return natshare.Call<bool>("saveImageToCameraRoll", pngData, album);
		}

		bool INatShare.SaveToCameraRoll (string path, string album, bool copy) {
			return natshare.Call<bool>("saveMediaToCameraRoll", path, album, copy);
		}

		Texture2D INatShare.GetThumbnail (string videoPath, float time) {
			using (var thumbnail = natshare.Call<AndroidJavaObject>("getThumbnail", videoPath, time)) {
				// Returns null instead of throwing when the Java side could not load the frame.
				if (!thumbnail.Call<bool>("isLoaded")) {
					Debug.LogError(@"NatShare Error: Failed to get thumbnail for video at path: " + videoPath);
					return null;
				}
                var width = thumbnail.Get<int>("width");
                var height = thumbnail.Get<int>("height");
				using (var pixelBuffer = thumbnail.Get<AndroidJavaObject>("pixelBuffer")) {
					using (var bufferArray = pixelBuffer.Call<AndroidJavaObject>("array")) {
						var pixels = AndroidJNI.FromByteArray(bufferArray.GetRawObject());
						// RGB565 uses two bytes per pixel, so the buffer must hold width times
						// height times two bytes.
						var texture2D = new Texture2D(width, height, TextureFormat.RGB565, false);
						texture2D.LoadRawTextureData(pixels);
						texture2D.Apply();
						return texture2D;
					}
				}
			}
		}
		#endregion


		#region --Operations--

		private ShareCallback callback;
		private readonly AndroidJavaObject natshare;

		/// <summary>
		/// Called from Java through the proxy; the callback runs whether or not completed is true.
		/// </summary>
		private void onShare (bool completed) {
			if (callback != null) callback();
		}
		#endregion
	}
}
