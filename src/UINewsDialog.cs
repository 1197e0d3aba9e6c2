/*
 * Shows news entries one at a time with previous, next and open buttons. Show puts up a waiting
 * state, and when News.Changed fires while the dialog is visible, the newest entry is displayed.
 * SetIndex clamps the position, toggles the arrows and word-wraps the story into the fixed text
 * lines.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINewsDialog : MonoBehaviour
{
	private static GameObject receiver;
	
	public GameObject prevButton;
	public GameObject nextButton;
	public GameObject okButton;
	public TextMesh okButtonText;
	public GameObject waitTrail;
	public List<TextMesh> lines;
	public TextMesh headline;
	public int maxCharsPerLine;

	private int currentIndex = 0;
	private object dialogContext;
	
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		prevButton.SetActiveRecursively(false);
		nextButton.SetActiveRecursively(false);
		
		// SetIndex runs first to set the arrows and button text; the waiting text then overwrites
		// its lines until news arrives.
		SetIndex(News.Entries.Count - 1);
		headline.text = "Looking for news!";
		lines[0].text = "Please wait";
		for (int i = 1; i < lines.Count; i++)
		{
			lines[i].text = string.Empty;
		}
		waitTrail.SetActiveRecursively(true);
		okButton.gameObject.SetActiveRecursively(false);
	}
	
	void Cancel()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	void Confirm()
	{
		if (currentIndex >= 0 && currentIndex < News.Entries.Count)
		{
			News.Entry entry = News.Entries[currentIndex];
			Application.OpenURL(entry.link);
		}
		
		gameObject.SetActiveRecursively(false);
	}
	
	void Start()
	{
		News.Changed += NewsChanged;
	}
	
	private void OnDestroy()
	{
		News.Changed -= NewsChanged;
	}
	
	void NewsChanged()
	{
		// Updates are ignored while the dialog is hidden; Show sets the view up again next time.
		if (gameObject.active)
		{
			okButton.gameObject.SetActiveRecursively(true);
			waitTrail.SetActiveRecursively(false);
			SetIndex(News.Entries.Count - 1);
		}
	}

	void Next()
	{
		SetIndex(currentIndex + 1);
	}
	
	void Prev()
	{
		SetIndex(currentIndex - 1);
	}
	
	void SetIndex(int index)
	{
		// With no entries the range is 0 to -1 and the clamp gives 0, so Confirm's bounds check is
		// what stops it reading an entry.
		currentIndex = Mathf.Clamp(index, 0, News.Entries.Count - 1);
		prevButton.SetActiveRecursively( currentIndex > 0 );
		nextButton.SetActiveRecursively( currentIndex < News.Entries.Count - 1 );
		
		if (News.Entries.Count == 0)
		{
			okButtonText.text = "Ok";
			headline.text = "No news at the moment!";
			lines[0].text = "Please Check back later.";
			for (int i = 1; i < lines.Count; i++)
			{
				lines[i].text = string.Empty;
			}
		}
		else
		{
			okButtonText.text = "Open !";
		News.Entry entry = News.Entries[index];
		string storyText = entry.story.Replace('\n', ' ');
		string[]lineOfText = MathUtils.WordWrap(storyText, maxCharsPerLine);
		// Wrapped lines beyond the available text meshes are dropped, and any leftover meshes are
		// blanked.
		for (int i = 0; i < lines.Count; i++)
		{
			if (i < lineOfText.Length)
			{
				lines[i].text = lineOfText[i]; 
			}
			else
			{
				lines[i].text = string.Empty;
			}
		}
		headline.text = entry.title;
		}
	}
}
