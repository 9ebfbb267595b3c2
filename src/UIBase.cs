/*
 * A MonoBehaviour base for UI windows that wires buttons, tab groups, sliders, toggles, text and
 * images, found either as components or by looking up a child of this object by name or path.
 * Buttons bound with a cool time disable themselves on click, and a named delay timer enables them
 * again, the name coming from a static counter shared by every instance. Tab binding returns one
 * action per tab that shows that tab's panel and updates highlight objects; the simpler overload
 * also remembers lastTab between calls and ignores clicks while upgradePanelState is Moving. Image
 * helpers load an asset through a ResourceManager callback and either assign a Sprite or wrap a
 * Texture in a new sprite, optionally resizing the RectTransform; the atlas helpers size from the
 * sprite rect the same way.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBase : MonoBehaviour
{
	/// <summary>
	/// Picks the click animation ScaleButton plays: none does nothing, shake pulses the scale.
	/// </summary>
	public enum ButtonAniType
	{
		none,
		shake
	}

	/// <summary>
	/// Read only by the two-argument TabAction, which ignores tab clicks while this is Moving.
	/// </summary>
	protected UpgradePanelState upgradePanelState;

	/// <summary>
	/// Static, so it is shared by all UIBase instances; each cooled binding takes the next value,
	/// e.g. the third such binding names its timer "CoolButton_3".
	/// </summary>
	protected static int buttonIndex;

	/// <summary>
	/// This and orgMaterialMap are only read by DestoryImageMaterial, which clears the listed
	/// images' materials.
	/// </summary>
	protected List<Image> materialMap;

	protected List<Image> orgMaterialMap;

	/// <summary>
	/// Tab last selected by the two-argument TabAction on this instance; its highlight fades out
	/// when a different tab is chosen.
	/// </summary>
	protected ToggleTab lastTab;

	/// <summary>
	/// Listeners run in the order added: the caller's action, then the scale animation, then, with
	/// a positive coolTime, the disable and timer step. isClear removes every earlier listener,
	/// including ones from previous BindButton calls. A null button binds nothing.
	/// </summary>
	public void BindButton(Button btn_component, UnityAction action, ButtonAniType type = ButtonAniType.shake, bool isClear = true, float coolTime = 0f, int soundIndex = 118)
	{
		if (btn_component != null)
		{
			if (isClear)
			{
				btn_component.onClick.RemoveAllListeners();
			}
			btn_component.onClick.AddListener(action);
			btn_component.onClick.AddListener(delegate
			{
				ScaleButton(btn_component, type);
			});
			if (coolTime > 0f)
			{
				buttonIndex++;
				// Copied into a local so each closure keeps its own index instead of reading the
				// static after later bindings change it.
				int tempIndex = buttonIndex;
				btn_component.onClick.AddListener(delegate
				{
					btn_component.interactable = false;
					TimerManager.AddDelayTimer("CoolButton_" + tempIndex, coolTime, CoolButtonHandlerArgs, btn_component);
				});
			}
		}
	}

	/// <summary>
	/// Timer callback: the single argument must be the button; any other argument count is ignored,
	/// and the null check skips a button destroyed before the timer ends.
	/// </summary>
	private void CoolButtonHandlerArgs(params object[] args)
	{
		if (args.Length == 1)
		{
			Button button = (Button)args[0];
			if (button != null)
			{
				button.interactable = true;
			}
		}
	}

	/// <summary>
	/// A missing child logs and returns, but a missing Button only logs and passes null on, which
	/// the other overload ignores. Unlike that overload, isClear defaults to false here, so
	/// listeners pile up on repeat calls, and no cool time is ever set.
	/// </summary>
	public void BindButton(string name, UnityAction action, ButtonAniType aniType = ButtonAniType.shake, bool isPath = false, bool isClear = false, int soundIndex = 118)
	{
		GameObject child = gameObject.FindRecursively(name, isPath);
		if (child == null)
		{
			Debug.LogErrorFormat("cannot find child {0} in window {1}", name, gameObject.name);
			return;
		}
		Button component = child.GetComponent<Button>();
		if (component == null)
		{
			Debug.LogFormat("cannot find Button component for child {0}", name);
		}
		BindButton(component, action, aniType, isClear, 0f, soundIndex);
	}

	public void ScaleButton(Button btn, ButtonAniType type)
	{
		switch (type)
		{
		case ButtonAniType.none:
			break;
		case ButtonAniType.shake:
		{
			// Scales to 1.1 over 0.1 seconds, then back to 1 over 0.1 seconds.
			Sequence s = DOTween.Sequence();
			s.Append(btn.gameObject.GetComponent<RectTransform>().DOScale(1.1f, 0.1f)).Append(btn.gameObject.GetComponent<RectTransform>().DOScale(1f, 0.1f));
			break;
		}
		}
	}

	/// <summary>
	/// The returned actions match tabs by index, so a caller can select a tab in code, e.g.
	/// invoking list[0] opens the first tab, running the same path as a click. Existing listeners
	/// are kept, and each tab's m_ProtectTime becomes its cool time.
	/// </summary>
	public List<Action> BindTab(ToggleTab[] tabs, Image activeImg, Text activeText)
	{
		List<Action> list = new List<Action>();
		for (int j = 0; j < tabs.Length; j++)
		{
			// Copied into a local so each delegate captures its own tab, not the loop's last
			// value.
			ToggleTab tab = tabs[j];
			Action action = delegate
			{
				TabAction(tabs, tab, activeImg, activeText);
			};
			list.Add(action);
			BindButton(tab.m_TabBtn, delegate
			{
				action();
			}, ButtonAniType.shake, false, tab.m_ProtectTime, 120);
		}
		return list;
	}

	/// <summary>
	/// Same binding as the overload above but without the shared highlight image and text, and with
	/// no click animation.
	/// </summary>
	public List<Action> BindTab(ToggleTab[] tabs)
	{
		List<Action> list = new List<Action>();
		for (int j = 0; j < tabs.Length; j++)
		{
			ToggleTab tab = tabs[j];
			Action action = delegate
			{
				TabAction(tabs, tab);
			};
			list.Add(action);
			BindButton(tab.m_TabBtn, delegate
			{
				action();
			}, ButtonAniType.none, false, tab.m_ProtectTime, 120);
		}
		return list;
	}

	/// <summary>
	/// Refused while the panel is Moving or when m_ToggleEnableAction returns false. The chosen
	/// tab's panel shows and its m_ActiveObj fades in from alpha 0 to 1 over 0.2 seconds; other
	/// tabs hide their panel and show m_NoActiveObj. Other tabs' m_ActiveObj are left to the
	/// lastTab fade below.
	/// </summary>
	private void TabAction(ToggleTab[] tabs, ToggleTab tab)
	{
		if (upgradePanelState == UpgradePanelState.Moving || (tab.m_ToggleEnableAction != null && !tab.m_ToggleEnableAction()))
		{
			return;
		}
		for (int i = 0; i < tabs.Length; i++)
		{
			if (tabs[i] == tab)
			{
				if (tabs[i].m_TabPanel != null)
				{
					tabs[i].m_TabPanel.SetActive(true);
				}
				if (tabs[i].m_ActiveObj != null)
				{
					// Kills any fade still running on this image, such as a fade-out whose
					// completion would otherwise deactivate it right after it is shown.
					tabs[i].m_ActiveObj.DOKill();
					tabs[i].m_ActiveObj.gameObject.SetActive(true);
					Color color = tabs[i].m_ActiveObj.color;
					color.a = 0f;
					tabs[i].m_ActiveObj.color = color;
					color.a = 1f;
					tabs[i].m_ActiveObj.DOColor(color, 0.2f);
				}
				if (tabs[i].m_NoActiveObj != null)
				{
					tabs[i].m_NoActiveObj.SetActive(false);
				}
			}
			else
			{
				if (tabs[i].m_TabPanel != null)
				{
					tabs[i].m_TabPanel.SetActive(false);
				}
				if (tabs[i].m_NoActiveObj != null)
				{
					tabs[i].m_NoActiveObj.SetActive(true);
				}
			}
		}
		// Skipped when the same tab is chosen again so its fresh fade-in is not undone; tempObj is
		// captured so the completion deactivates this object even after lastTab changes.
		if (lastTab != null && lastTab != tab && lastTab.m_ActiveObj != null)
		{
			Color c = lastTab.m_ActiveObj.color;
			c.a = 0f;
			GameObject tempObj = lastTab.m_ActiveObj.gameObject;
			lastTab.m_ActiveObj.DOColor(c, 0.2f).OnComplete(delegate
			{
				tempObj.SetActive(false);
			});
		}
		lastTab = tab;
		// m_ToggleAction runs last, after visuals and lastTab are updated.
		if (tab.m_ToggleAction != null)
		{
			tab.m_ToggleAction();
		}
	}

	/// <summary>
	/// Does not check upgradePanelState or use lastTab. Other tabs get their own label shown again,
	/// while the chosen tab hides its label and the shared activeText shows its text instead, so a
	/// non-null activeText needs tab.m_TabText set.
	/// </summary>
	private void TabAction(ToggleTab[] tabs, ToggleTab tab, Image activeImg, Text activeText)
	{
		if (tab.m_ToggleEnableAction == null || tab.m_ToggleEnableAction())
		{
			for (int i = 0; i < tabs.Length; i++)
			{
				if (tabs[i] == tab)
				{
					if (tabs[i].m_TabPanel != null)
					{
						tabs[i].m_TabPanel.SetActive(true);
					}
					continue;
				}
				if (tabs[i].m_TabPanel != null)
				{
					tabs[i].m_TabPanel.SetActive(false);
				}
				if (tabs[i].m_TabText != null)
				{
					tabs[i].m_TabText.gameObject.SetActive(true);
				}
			}
			if (activeImg != null)
			{
				activeImg.gameObject.SetActive(true);
				// After AttachTo with the tab button, the image becomes the first sibling so it
				// draws behind the button's other children; the text below is made last sibling so
				// it draws on top.
				activeImg.transform.AttachTo(tab.m_TabBtn.transform, true);
				activeImg.transform.SetAsFirstSibling();
			}
			if (activeText != null)
			{
				activeText.text = tab.m_TabText.text;
				tab.m_TabText.gameObject.SetActive(false);
				activeText.gameObject.SetActive(true);
				activeText.transform.AttachTo(tab.m_TabBtn.transform, true);
				activeText.transform.SetAsLastSibling();
			}
			if (tab.m_ToggleAction != null)
			{
				tab.m_ToggleAction();
			}
		}
	}

	/// <summary>
	/// A missing Image only logs, then the other overload logs an error for the null and returns.
	/// </summary>
	public void BindImage(string name, string assetPath, bool isPath = false, Action _onLoad = null)
	{
		GameObject child = gameObject.FindRecursively(name, isPath);
		if (child == null)
		{
			Debug.LogErrorFormat("cannot find child {0} in window {1}", name, gameObject.name);
			return;
		}
		Image component = child.GetComponent<Image>();
		if (component == null)
		{
			Debug.LogFormat("cannot find image component for child {0}", name);
		}
		BindImage(component, assetPath, _onLoad);
	}

	public void BindImage(Image component, string assetPath, Action _onLoad = null, bool realSize = false)
	{
		if (component == null)
		{
			Debug.LogError("cannot bind image for null component");
		}
		else
		{
			ResourceManager.LoadRes(assetPath, delegate(object[] param)
			{
				// Checked again inside the callback because the image may be destroyed before the
				// asset arrives.
				if (component != null)
				{
					OnImageLoaded((UnityEngine.Object)param[0], new Image[1]
					{
						component
					}, _onLoad, realSize);
				}
			});
		}
	}

	/// <summary>
	/// A Sprite is assigned and the material cleared; a Texture becomes a sprite over the whole
	/// texture with pivot Vector2.zero, keeping the material; anything else clears both. With
	/// realSize a 256x128 texture sets sizeDelta to (256, 128). _onLoad runs once after the loop,
	/// even if no image changed, but not when components is null.
	/// </summary>
	public void OnImageLoaded(UnityEngine.Object t, Image[] components, Action _onLoad = null, bool realSize = false)
	{
		if (components == null)
		{
			return;
		}
		for (int i = 0; i < components.Length; i++)
		{
			Image image = components[i];
			if (image != null)
			{
				if (t is Sprite)
				{
					image.sprite = t as Sprite;
					image.material = null;
					continue;
				}
				if (t is Texture)
				{
					Texture2D texture2D = t as Texture2D;
					Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), Vector2.zero);
					if (realSize)
					{
						image.GetComponent<RectTransform>().sizeDelta = new Vector2(texture2D.width, texture2D.height);
					}
					image.sprite = sprite;
					continue;
				}
				image.sprite = null;
				image.material = null;
			}
		}
		if (_onLoad != null)
		{
			_onLoad();
		}
	}

	/// <summary>
	/// One load serves every image in the array; the callback skips only a null array.
	/// </summary>
	public void BindImages(Image[] components, string assetPath, Action _onLoad = null)
	{
		ResourceManager.LoadRes(assetPath, delegate(object[] param)
		{
			if (components != null)
			{
				OnImageLoaded((UnityEngine.Object)param[0], components, _onLoad);
			}
		});
	}

	protected void CheckImageMaterial()
	{
	}

	protected void FindMaterial(Transform t)
	{
	}

	/// <summary>
	/// Null entries are skipped; both lists are dropped afterwards, so a second call does nothing.
	/// </summary>
	protected void DestoryImageMaterial()
	{
		if (materialMap != null)
		{
			foreach (Image image in materialMap)
			{
				if (image != null)
				{
					image.material = null;
				}
			}
		}
		if (orgMaterialMap != null)
		{
			foreach (Image image in orgMaterialMap)
			{
				if (image != null)
				{
					image.material = null;
				}
			}
		}
		materialMap = null;
		orgMaterialMap = null;
	}

	/// <summary>
	/// No null check on the component.
	/// </summary>
	public void BindText(Text txt_component, string text)
	{
		txt_component.text = text;
	}

	/// <summary>
	/// A child without a Text component is ignored silently.
	/// </summary>
	public void BindText(string name, string text, bool isPath = false)
	{
		GameObject child = gameObject.FindRecursively(name, isPath);
		if (child == null)
		{
			Debug.LogError($"cannot find child {name} in window {gameObject.name}");
			return;
		}
		Text component = child.GetComponent<Text>();
		if (component != null)
		{
			BindText(component, text);
		}
	}

	/// <summary>
	/// Uses FindChild rather than FindRecursively, so there is no path option.
	/// </summary>
	public void BindSlider(string name, float val)
	{
		GameObject child = gameObject.FindChild(name, null);
		if (child == null)
		{
			Debug.LogError($"cannot find child {name} in window {gameObject.name}");
			return;
		}
		Slider component = child.GetComponent<Slider>();
		if (component != null)
		{
			BindSlider(component, val);
		}
		else
		{
			Debug.LogError("Not Found Slider Component!");
		}
	}

	public void BindSlider(Slider component, float val)
	{
		component.value = val;
	}

	public void BindSlider(string name, UnityAction<float> action)
	{
		GameObject child = gameObject.FindChild(name, null);
		if (child == null)
		{
			Debug.LogError($"cannot find child {name} in window {gameObject.name}");
			return;
		}
		Slider component = child.GetComponent<Slider>();
		if (component == null)
		{
			Debug.Log($"cannot find Slider component for child {name}");
			return;
		}
		component.onValueChanged.AddListener(action);
	}

	public void BindSlider(Slider slider, UnityAction<float> action)
	{
		if (slider == null)
		{
			Debug.LogError($"cannot bind slider for null component in window {gameObject.name}");
			return;
		}
		slider.onValueChanged.AddListener(action);
	}

	/// <summary>
	/// No null check; isClear defaults to true here, unlike the by-name overload, which only adds.
	/// </summary>
	public void BindToggle(Toggle component, UnityAction<bool> action, bool isClear = true)
	{
		if (isClear)
		{
			component.onValueChanged.RemoveAllListeners();
		}
		component.onValueChanged.AddListener(action);
	}

	public void BindToggle(string name, UnityAction<bool> action)
	{
		GameObject child = gameObject.FindChild(name, null);
		if (child == null)
		{
			Debug.LogError($"cannot find child {name} in window {gameObject.name}");
			return;
		}
		Toggle component = child.GetComponent<Toggle>();
		if (component == null)
		{
			Debug.Log($"cannot find Toggle component for child {name}");
			return;
		}
		component.onValueChanged.AddListener(action);
	}

	/// <summary>
	/// Returns null both when the child is missing and when it has no Button.
	/// </summary>
	public Button GetButton(string name)
	{
		GameObject child = gameObject.FindChild(name, null);
		if (child == null)
		{
			Debug.LogError($"cannot find child {name} in window {gameObject.name}");
			return null;
		}
		Button component = child.GetComponent<Button>();
		if (component == null)
		{
			Debug.Log($"cannot find Toggle component for child {name}");
		}
		return component;
	}

	public Text GetText(string name)
	{
		GameObject child = gameObject.FindChild(name, null);
		if (child == null)
		{
			Debug.LogError($"cannot find child {name} in window {gameObject.name}");
			return null;
		}
		Text component = child.GetComponent<Text>();
		if (component == null)
		{
			Debug.Log($"cannot find Toggle component for child {name}");
		}
		return component;
	}

	/// <summary>
	/// Either field may be null if its lookup failed.
	/// </summary>
	public ButtonGroup GetButtonGroup(string btnname, string textname)
	{
		ButtonGroup buttonGroup = new ButtonGroup();
		buttonGroup.button = GetButton(btnname);
		buttonGroup.text = GetText(textname);
		return buttonGroup;
	}

	public void BindImageFitSize(Image component, string assetPath, Action _onLoad = null)
	{
		if (component == null)
		{
			Debug.LogError("cannot bind image for null component");
		}
		else
		{
			ResourceManager.LoadRes(assetPath, delegate(object[] param)
			{
				if (component != null)
				{
					OnImageLoadedFitSize((UnityEngine.Object)param[0], new Image[1]
					{
						component
					}, _onLoad);
				}
			});
		}
	}

	/// <summary>
	/// Fits without upscaling: a portrait texture compares the rect width against its height,
	/// otherwise against its width. Example: 200x400 in a 300-wide rect gives height 300, width
	/// 200*300/400 = 150; 400x200 gives width 300, height 150; with a 500-wide rect 400x200 keeps
	/// its native size. Square textures take the landscape branch.
	/// </summary>
	public void OnImageLoadedFitSize(UnityEngine.Object t, Image[] components, Action _onLoad = null)
	{
		if (components == null)
		{
			return;
		}
		for (int i = 0; i < components.Length; i++)
		{
			Image image = components[i];
			if (image == null)
			{
				continue;
			}
			if (t is Sprite)
			{
				image.sprite = t as Sprite;
				image.material = null;
				continue;
			}
			if (t is Texture)
			{
				Texture2D texture2D = t as Texture2D;
				Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), Vector2.zero);
				float width = image.GetComponent<RectTransform>().rect.width;
				float fitWidth = 0f;
				float fitHeight = 0f;
				if (texture2D.width < texture2D.height)
				{
					if (width > texture2D.height)
					{
						fitWidth = texture2D.width;
						fitHeight = texture2D.height;
					}
					else
					{
						fitHeight = width;
						fitWidth = texture2D.width * fitHeight / texture2D.height;
					}
				}
				else if (width > texture2D.width)
				{
					fitWidth = texture2D.width;
					fitHeight = texture2D.height;
				}
				else
				{
					fitWidth = width;
					fitHeight = texture2D.height * fitWidth / texture2D.width;
				}
				image.GetComponent<RectTransform>().sizeDelta = new Vector2(fitWidth, fitHeight);
				image.sprite = sprite;
				continue;
			}
			image.sprite = null;
			image.material = null;
		}
		if (_onLoad != null)
		{
			_onLoad();
		}
	}

	/// <summary>
	/// With realSize the RectTransform takes the sprite's pixel size; spriteName is assigned even
	/// when the atlas has no such sprite.
	/// </summary>
	public void BindAtlasSprite(UGUISprite component, SpriteAtlas atlas, string spriteName, bool realSize = false)
	{
		component.atlas = atlas;
		Sprite sprite = atlas.GetSprite(spriteName);
		if (realSize && sprite != null)
		{
			component.GetComponent<RectTransform>().sizeDelta = sprite.rect.size;
		}
		component.spriteName = spriteName;
	}

	/// <summary>
	/// Uses the same width fitting as OnImageLoadedFitSize, from the sprite rect. A missing sprite
	/// logs and returns after the atlas has already been set, leaving spriteName unchanged.
	/// </summary>
	public void BindAtlasSpriteFitSize(UGUISprite component, SpriteAtlas atlas, string spriteName)
	{
		component.atlas = atlas;
		Sprite sprite = atlas.GetSprite(spriteName);
		if (sprite == null)
		{
			LogSystem.LogError(spriteName + " NotFound in " + atlas.name);
			return;
		}
		Rect rect = sprite.rect;
		float width = component.GetComponent<RectTransform>().rect.width;
		float fitWidth = 0f;
		float fitHeight = 0f;
		if (rect.width < rect.height)
		{
			if (width > rect.height)
			{
				fitWidth = rect.width;
				fitHeight = rect.height;
			}
			else
			{
				fitHeight = width;
				fitWidth = rect.width * fitHeight / rect.height;
			}
		}
		else if (width > rect.width)
		{
			fitWidth = rect.width;
			fitHeight = rect.height;
		}
		else
		{
			fitWidth = width;
			fitHeight = rect.height * fitWidth / rect.width;
		}
		component.GetComponent<RectTransform>().sizeDelta = new Vector2(fitWidth, fitHeight);
		component.spriteName = spriteName;
	}
}
