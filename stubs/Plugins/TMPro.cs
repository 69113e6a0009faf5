// Stand-in for TextMeshPro's dropdown (TMPro.TMP_Dropdown): its options, the chosen value and the caption it shows.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro;

public class TMP_Dropdown : MonoBehaviour
{
	public class OptionData
	{
		public string text;
		public Sprite image;

		public OptionData(string text) { this.text = text; }
		public OptionData(Sprite image) { this.image = image; }
	}

	public class DropdownEvent
	{
		Action<int> _listeners;

		public void AddListener(Action<int> listener) => _listeners += listener;
		public void Invoke(int value) => _listeners?.Invoke(value);
	}

	public List<OptionData> options = new List<OptionData>();
	public DropdownEvent onValueChanged = new DropdownEvent();
	/// <summary>What the closed dropdown shows: the chosen option's text, or its image's name.</summary>
	public string captionText;
	int _value;

	/// <summary>The chosen option; setting it to another one shows it and tells the listeners.</summary>
	public int value
	{
		get => _value;
		set
		{
			if (value == _value) return;
			_value = value;
			RefreshShownValue();
			onValueChanged.Invoke(value);
		}
	}

	public void ClearOptions() => options.Clear();

	public void RefreshShownValue() => captionText = options[_value].text ?? options[_value].image.name;
}
