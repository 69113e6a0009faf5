using System;
using UnityEngine;
using Pixelplacement;

public class WinManager : Singleton<WinManager>
{
	public Popup Popup = new Popup();

	/// <summary>Closes the open popup as a cancel; false when none is open.</summary>
	public bool OnEscape()
	{
		if (!Popup.IsOpen)
			return false;
		Popup.Cancel();
		return true;
	}
}

/// <summary>The game's message window, with a confirm button and an optional cancel button.</summary>
public class Popup
{
	public bool IsOpen;
	public string Title, Message, ConfirmText, CancelText;
	private Action _onConfirm, _onCancel, _onClose;

	public void Show(string title, Sprite icon, string message, Sprite image, string confirmText, string cancelText,
		bool isError, bool isBlocking, Action onConfirm, Action onCancel, Action onClose)
	{
		Title = title;
		Message = message;
		ConfirmText = confirmText;
		CancelText = cancelText;
		_onConfirm = onConfirm;
		_onCancel = onCancel;
		_onClose = onClose;
		IsOpen = true;
	}

	/// <summary>The confirm button.</summary>
	public void Confirm()
	{
		Close(_onConfirm);
	}

	/// <summary>The cancel button.</summary>
	public void Cancel()
	{
		Close(_onCancel);
	}

	private void Close(Action action)
	{
		Action onClose = _onClose;
		IsOpen = false;
		if (action != null)
			action();
		if (onClose != null)
			onClose();
	}
}
