/*
 * Stores settable Yes and Cancel actions for an overlay modal dialog.
 */
using System;

namespace CariVu.ViewModel
{
    interface IOverlayModalDialogViewModel
    {
        Action YesAction { get; set; }

        Action CancelAction { get; set; }
    }
}
