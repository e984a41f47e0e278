/*
 * Queues caption entries and plays them back later as timed, width-wrapped lines. Callers add
 * entries with AddCaptionComponents, which formats the text and appends it to listOfCaptionBuffer,
 * then call Fire to play the whole queue. For each entry, FireCoroutine may animate the card and
 * show an effect image. It then splits the text into lines that fit notificationWitdh, measured
 * with SysFont using the font settings, and pushes one line per second to caption. When
 * waitAfterShowing is set, listeners learn through two events that playback is done.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

public class DuelNotificationManager : MonoBehaviour {
	#region Singleton Codes
	private static DuelNotificationManager instance;
	/// <summary>
	/// Lazy lookup: reuses or adds the component on a GameObject named "DuelNotificationManager",
	/// or creates that object.
	/// </summary>
	public static DuelNotificationManager Instance {
		get {
			if(instance == null) {
				GameObject obj = GameObject.Find("DuelNotificationManager");
				if (obj != null) {
					DuelNotificationManager script = obj.GetComponent<DuelNotificationManager>();
					if (script != null) {
						instance = script;
					} else {
						instance = obj.AddComponent<DuelNotificationManager>();
					}
				} else {
					GameObject newObj = new GameObject("DuelNotificationManager");
					instance = newObj.AddComponent<DuelNotificationManager>();
				}
			}
			return instance;
		}
	}
	#endregion
	
	public bool isDebug = false;
	
	public event System.Action NotificationCaptionShowFinished, NotificationCaptionOneElementFinished;
	public List<DuelNotificationContents> listOfCaptionBuffer = new List<DuelNotificationContents>();
	public NativeCaptionInterface caption;
	
	/// <summary>
	/// Maximum line width, compared against SysFont.GetBoundsWidth results for fontName, fontSize
	/// and the bold/italic flags.
	/// </summary>
	public int notificationWitdh;
	public string fontName;
	public int fontSize;
	public bool isBold, isItallic;
	
	private void AddCaptionComponentsWithWebEffect(DuelNotificationContents contents) {
		listOfCaptionBuffer.Add(contents);
	}
	
	private void AddCaptionComponentsWithWebEffect(DuelActorPlayer player, DuelCard card, string contents, WebEffectData recentWebEffect) {
		DuelNotificationContents contentsToAdd = new DuelNotificationContents();
		contentsToAdd.notificationText = contents;
		contentsToAdd.player = player;
		contentsToAdd.card = card;
		contentsToAdd.webEffect = recentWebEffect;
		AddCaptionComponentsWithWebEffect(contentsToAdd);
	}
	
	public void AddCaptionComponents(DuelActorPlayer player, DuelCard card, string contents) {
		AddCaptionComponentsWithWebEffect(player, card, contents, null);
	}
	
	public void AddCaptionComponents(DuelActorPlayer player, DuelCard card, string contents, string stringListWithOneString) {
		AddCaptionComponents(player, card, contents, new string[] { stringListWithOneString });
	}
	
	public void AddCaptionComponents(DuelActorPlayer player, DuelCard card, string contents, string[] stringList) {
		AddCaptionComponents(player, card, contents, stringList, null);
	}
	
	/// <summary>
	/// When stringList is given, it fills the placeholders in contents; for example "{0} used {1}"
	/// with ["Ann","Fire"] becomes "Ann used Fire". A null list leaves the text as written.
	/// </summary>
	public void AddCaptionComponents(DuelActorPlayer player, DuelCard card, string contents, string[] stringList, WebEffectData recentWebEffect) {
		string stringToShowResult;
		
		if(stringList != null) {
			stringToShowResult = string.Format(contents, stringList);
		} else {
			stringToShowResult = contents;
		}
		AddCaptionComponentsWithWebEffect(player, card, stringToShowResult, recentWebEffect);
	}
	
	/// <summary>
	/// Appends text to the newest queued entry, which stays last in the buffer; an empty buffer is
	/// left unchanged.
	/// </summary>
	public void AddCaptionToTheLastComponent(string contents) {
		if(listOfCaptionBuffer != null && listOfCaptionBuffer.Count > 0) {
			DuelNotificationContents tmp = listOfCaptionBuffer.Last();
			tmp.notificationText += contents;
			listOfCaptionBuffer.RemoveRange(listOfCaptionBuffer.Count - 1, 1);
			
			listOfCaptionBuffer.Add(tmp);
		}
	}
	
	/// <summary>
	/// With nothing queued and waitAfterShowing set, both events fire at once, so listeners waiting
	/// on them still continue.
	/// </summary>
	public void Fire(bool waitAfterShowing = false) {
		if(listOfCaptionBuffer == null || listOfCaptionBuffer.Count == 0) {
			if(waitAfterShowing) {
				if(NotificationCaptionOneElementFinished != null) {
					NotificationCaptionOneElementFinished.Invoke();
				}
				
				if(NotificationCaptionShowFinished != null) {
					NotificationCaptionShowFinished.Invoke();
				}
			}
			
			return;
		}
		
		StartCoroutine(FireCoroutine(waitAfterShowing));
	}
	
	private IEnumerator FireCoroutine(bool shouldSendNotificationWhenContentsAreFinished) {
		
		if(listOfCaptionBuffer.Count > 0) {
			// Entries are read from the DOFUtiltities.Clone result while the shared buffer is
			// cleared.
			IList<DuelNotificationContents> tmpListOfCaptionBuffer = DOFUtiltities.Clone(listOfCaptionBuffer);
			listOfCaptionBuffer.Clear();
			
			foreach(DuelNotificationContents tmp in tmpListOfCaptionBuffer) {
				
				string toConsider;
				if(tmp.player != null) {
					toConsider = tmp.player.nickName + ":" + tmp.notificationText;
				} else {
					toConsider = tmp.notificationText;
				}
				
				if(tmp.card != null) {
					// Non-monster cards move to the centre and back, unless their executable
					// script for this effect targets Control.
					if(!(tmp.card is DuelCardMonster) && tmp.card.GetExecutableScript(tmp.webEffect).targetEffectType != XMLDuelEffectType.Control) {
						tmp.card.cardVisualization.MoveToCenterThenReturn();
					} 
				}
				
				if(tmp.card != null && tmp.webEffect != null) {
					DuelSequenceManager.Instance.animationManger.ShowEffectImage(tmp.card, tmp.webEffect);
				}
				
				int waitBecauseOfTooLongChunk = 0;
				
				// Each chunk takes one second whether or not it is shown: a leading space is
				// stripped, and a chunk that is empty or a lone space is skipped.
				foreach(string tmpChunk in SplitLength(toConsider, this.notificationWitdh)) {
					if(tmpChunk.Length > 1 && tmpChunk[0] == ' ') {
						caption.Fire(tmpChunk.Substring(1));
					} else if(tmpChunk.Length > 0 && tmpChunk[0] != ' ') {
						caption.Fire(tmpChunk);
					}
					
					yield return new WaitForSeconds(1f);
					waitBecauseOfTooLongChunk++;
				}
				
				// Card captions stay at least three seconds in total. One chunk gets two extra
				// seconds and two chunks get one; three or more chunks get none.
				if(tmp.card != null) {
					if(waitBecauseOfTooLongChunk < 3) {
						yield return new WaitForSeconds(1f);	
					} 
					
					if(waitBecauseOfTooLongChunk < 2) {
						yield return new WaitForSeconds(1f);
					}
					
					if(waitBecauseOfTooLongChunk < 1) {
						yield return new WaitForSeconds(1f);
					}
				}
				
				if(isDebug) {
					Debug.Log(tmp.notificationText);
				}
			}
			
			// Yielding a plain value waits one frame before the completion events are raised.
			yield return 1;
			
			if(shouldSendNotificationWhenContentsAreFinished) {
				if(NotificationCaptionOneElementFinished != null) {
					NotificationCaptionOneElementFinished.Invoke();
				}
			}
		}
		
		if(shouldSendNotificationWhenContentsAreFinished) {
			if(NotificationCaptionShowFinished != null) {
				NotificationCaptionShowFinished.Invoke();
			}
		}
	}
	
	/// <summary>
	/// Greedy word wrap. It measures the current line plus one more word; when that is wider than
	/// maxWidth, or the words run out, it yields the line without that word and starts the next
	/// line after it. A single word too wide for the line is still yielded alone. The last line can
	/// end in a space, and when the break falls on the second-to-last word, an empty chunk can
	/// follow.
	/// </summary>
	private IEnumerable<string> SplitLength(string str, int maxWidth)
	{
		int starting = 0;
		var words = str.Split(' ');
		int ending = 0;
		
		while(starting + ending <= words.Length) {
			float lengthOfString = SysFont.GetBoundsWidth(AddString(words, starting, starting + ending + 1), fontName, fontSize, isBold, isItallic);
			
			if(lengthOfString > maxWidth || starting + ending == words.Length) {
				yield return AddString(words, starting, starting + ending);
				starting = starting + ending + 1;
				ending = 0;
			} else {
				ending += 1;
			}
		}
	}
	
	/// <summary>
	/// Joins words[fromPosition..toPosition] inclusive, stopping at the end of the array. A space
	/// follows every word except index toPosition, so a toPosition past the end leaves a trailing
	/// space.
	/// </summary>
	private string AddString(string[] words, int fromPosition, int toPosition) {
		string stringToReturn = string.Empty;
		
		for(int i = fromPosition; i <= toPosition && i < words.Length; i++) {
			stringToReturn += words[i];
			
			if(i != toPosition) {
				stringToReturn += " ";
			}
		}
		
		return stringToReturn;
	}
}
