/*
 * Video capture calls: capabilities, capture state and per-mode availability arrive by callback
 * with a status, while IsCaptureSupported returns directly. One overlay listener is registered,
 * and it is removed without an argument.
 */
using System;

namespace GooglePlayGames.BasicApi.Video
{
    public interface IVideoClient
    {
        void GetCaptureCapabilities(Action<ResponseStatus, VideoCapabilities> callback);
        void ShowCaptureOverlay();
        void GetCaptureState(Action<ResponseStatus, VideoCaptureState> callback);
        void IsCaptureAvailable(VideoCaptureMode captureMode, Action<ResponseStatus, bool> callback);
        bool IsCaptureSupported();
        void RegisterCaptureOverlayStateChangedListener(CaptureOverlayStateListener listener);
        void UnregisterCaptureOverlayStateChangedListener();
    }
}
