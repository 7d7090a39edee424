/*
 * Drives one skill button: it lights up or dims with whether the level can afford the skill,
 * charges the cost on click and counts down a ring for the active time. The controller supplies
 * sprite, cost and callback through setParametrs, and each resource change in the level refreshes
 * the state. While the countdown runs, resource updates leave the button disabled; when it ends,
 * the cost grows and the state is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
namespace game {
public delegate void SkillDelegate(string functionName);

public class CSkillButton : MonoBehaviour {
	private Image skillImage;
	private Image lightBG = null;
	private Image star = null;
	private Image goldRing = null;
	private Button button = null;
	private Color dimColor;
	private Vector3 dimSize;
	private ParticleSystem particle;

	public float workTime = 0f;
	public bool isTimerActive;
	public AudioClip skill_press_clip, skill_stop_clip, skill_ready_clip;

	private float work = 0;
	private float activeTime;
	private ResourceList need_resource = new ResourceList();
	private AudioSource audioSource;

	/// <summary>
	/// Child images are found by name, and SkillImage, Star, GoldRing and LightBG must exist; the
	/// dim color and scale come from the skill image as laid out.
	/// </summary>
	private void Awake() {
		audioSource = gameObject.AddComponent<AudioSource>();
		button = gameObject.GetComponent<Button>();
		foreach(Image image in gameObject.GetComponentsInChildren<Image>()) {
			if(image.name == "SkillImage") {
				skillImage = image;
			} else if(image.name == "LightBG") {
				lightBG = image;
			} else if(image.name == "Star") {
				star = image;
			} else if(image.name == "GoldRing") {
				goldRing = image;
			}
		}
		particle = gameObject.GetComponentInChildren<ParticleSystem>();
		dimColor = skillImage.color;
		dimSize = skillImage.transform.localScale;
		isTimerActive = false;
		star.enabled = false;
		goldRing.enabled = false;
	}

	public void setParametrs(Sprite activeSkill, SkillDelegate _delegate, string f_name, int needCola, float _workTime) {
		workTime = _workTime;
		// The cost is counted in the second base resource.
		need_resource.AddResource(ResourceList.BaseResources[1], needCola);
		skillImage.sprite = activeSkill;
		skillImage.SetNativeSize();
		// Listeners run in the order added: the button's own charge and timer, then the skill
		// callback with its name.
		button.onClick.AddListener( onButtonClick );
		button.onClick.AddListener(()  => _delegate(f_name));
	}

	private void Start() {
		CLevelController.Instance.OnResourceCountChange.AddListener(resourceInfoUpdate);
		resourceInfoUpdate();
	}
	private void onButtonClick()
	{
		OnMouseExit();
		CSoundManager.StartSound(this, audioSource, skill_press_clip);
		enableSkill(true);
		CInGameAwards.Instance.addProgress("bonus_ready", 1);
	}
	private void resourceInfoUpdate()
	{
		bool enough = CLevelController.Instance.EnoughResources(need_resource);
		
		// During the countdown the button stays dim and disabled, whatever the resources are.
		if(isTimerActive) return;
		setSkillBritenes(enough);
		button.interactable = enough;
	}
	private void enableSkill(bool isEnabled)
	{
		// Starting requires the level controller's price check to pass; otherwise nothing changes.
		if(isEnabled && !(CLevelController.Instance.EnoughAndConsiderPrice(need_resource))) 
			return;

		isTimerActive = isEnabled;
		setSkillBritenes(false);
		star.enabled = isEnabled;
		goldRing.enabled = isEnabled;
		if(!isEnabled) return;

		goldRing.fillAmount = 1.0f;
		button.interactable = false;
		// The hero's time bonus, known only after the level starts, lengthens the button as the effect.
		work = activeTime = CSkillController.activeTimeWithBonus(workTime);
	}
	
	private void setSkillBritenes(bool isBright) {
		skillImage.color = isBright ? Color.white : dimColor;
		skillImage.transform.localScale = isBright ? Vector3.one : dimSize;
		lightBG.enabled = isBright;
	}
	
	private void Update() {
		if(!isTimerActive) return;
		work -= Time.deltaTime;
		// The ring empties from 1 to 0 over the active time. For example, with 10 seconds and 4
		// elapsed, the fill is 0.6.
		goldRing.fillAmount = work / activeTime;
		if(work < 0) {
			enableSkill(false);
			// Each finished use raises the cost by 15 for the next one.
			need_resource.AddResource(ResourceList.BaseResources[1], 15);
			CSoundManager.StartSound(this, audioSource, skill_stop_clip);
			resourceInfoUpdate();
		}
	}
	
	void OnMouseEnter() {
		// The tooltip with text and cost shows only while the skill is not running.
		if (isTimerActive)
			return;
		string text = TextReplaceController.getTextByKey(skillImage.sprite.name);
		BubbleInfo bubbleInfo = new BubbleInfo(text, transform.position - new Vector3(0, 0.5f, 0), need_resource);
		bubbleInfo.deltaTime = 0.01f;
		CLevelController.Instance.Bubble.ShowBubble(bubbleInfo);
		skillImage.color = Color.yellow;
	}
	
	void OnMouseExit() {
		CLevelController.Instance.Bubble.hideBubble();
		// Restores the color that matches the lit state.
		skillImage.color = lightBG.enabled? Color.white : dimColor;
	}
}
}
