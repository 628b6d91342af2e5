/*
 * Names ten kinds of modal window content, implicitly numbered 0 to 9, so inserting or reordering
 * members shifts their numeric values.
 */
namespace DranoVio.UI.ViewModels
{
    public enum ModalContentWindowType
    {
        AppDownloadProgress,
        MessageBox,
        AwaitForServer,
        YesNoMessage,
        DownloadProgressBar,
        UpdateDockMessage,
        DisableAll,
        LoadingIntro,
        SuccessfullUpdateMessage,
        DeactivationMessage
    }
}
