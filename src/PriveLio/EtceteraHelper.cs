/*
 * Instance wrappers that hand sharing, photo capture, album picking and review prompts unchanged
 * to the static Etcetera plugin; Platform.Init keeps one in Context.Etcetera.
 */
using UnityEngine;
using System;

namespace PriveLio
{
	public class EtceteraHelper
	{
		public void ShowShare(string subject, string message)
		{
			Etcetera.ShowShare(subject, message);
		}

		public void TakePhoto(Action<Texture2D> callback)
		{
			Etcetera.TakePhoto(callback);
		}

		public void ChoosePhotoAlbum(Action<Texture2D> callback)
		{
			Etcetera.ChoosePhotoAlbum(callback);
		}

		public void InitAskForReview(GameObject target)
		{
			Etcetera.InitAskForReview(target);
		}

		public void AskForReview(string title, string message)
		{
			Etcetera.AskForReview(title, message);
		}
	}
}
