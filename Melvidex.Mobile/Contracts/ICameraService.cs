/*
 * Camera contract for checking capability and permission, and for taking a picture for a given
 * conversation.
 */
using System;

namespace Melvidex.Mobile.Contracts
{
	public interface ICameraService
	{
		void TakePicture(Guid conversationId);
		bool CanTakePicture();
		bool HasCameraPermission();
		bool RequestPermissionIfNeeded(Guid conversationId);
	}
}
