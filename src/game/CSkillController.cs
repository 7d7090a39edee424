/*
 * Builds the skill bar for a level and runs the skills. Awake reads the level config, keeps costs
 * for five fixed skill types and creates a button, in a row, for each skill with a positive cost.
 * A press counts an award and starts the coroutine named by getFuncName, so those names must equal
 * the coroutine method names. Timed skills apply an effect, wait the active time and then undo it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game {
public class CSkillController : MonoBehaviour
{
	public List<E_SKILL_TYPE> skills;
	public float distance;
	public Vector3 startPosition;
	public CSkillButton skillButtonPrefrab;
	public List<Sprite> activeSkillSprites;
	public List<Sprite> inactiveSkillSprites;
	private int[] SkillNeedColla;
	public List<float> SkillActiveTime;
	private Vector3 buttonPosition;
	private Vector3 random_res_position;
	
	private void Awake() {
		
		List<CLevelConfig.Skill> config = FindObjectOfType<CLevelConfig>().skills;
		int ms = config.Count; // MagickSkills
		// On easy, freeze entries become add-worker entries, and the config objects themselves are
		// changed.
		if(CProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY) {
			// Без изначального снижения производительности
			for(int i = 0; i < ms; i++) {
				if (config[i].skill == E_SKILL_TYPE.E_SKILL_FREEZE)
					config[ i ].skill = E_SKILL_TYPE.E_SKILL_PLUS_WORKER;
			}
		}
		skills = new List<E_SKILL_TYPE>(5);
		skills.Add(E_SKILL_TYPE.E_SKILL_FAST_SPEED);
		skills.Add(E_SKILL_TYPE.E_SKILL_MORE_RES);
		skills.Add(E_SKILL_TYPE.E_SKILL_FREEZE);
		skills.Add(E_SKILL_TYPE.E_SKILL_PLUS_WORKER);
		skills.Add(E_SKILL_TYPE.E_SKILL_PLUS_RES);
		// Costs are stored by position, so SkillNeedColla[i] belongs to skills[i]; types missing
		// from the config stay at 0 and get no button.
		SkillNeedColla = new int[5];
		foreach (CLevelConfig.Skill levelSkill in config) {
			for ( int i = 0; i < skills.Count; i++ ) {
				if ( levelSkill.skill == skills[ i ]) {
					SkillNeedColla[ i ] = levelSkill.need_colla;
				}
			}
		}

		buttonPosition = startPosition;
		for (int i = 0; i < skills.Count; i++)
		{
			if(SkillNeedColla[i] <= 0)
				continue;
			// Sprites and active times are indexed by the enum value, not by position in skills.
			int p = (int)skills[i];
			CSkillButton button = Instantiate(skillButtonPrefrab);
			button.name = "BUTTON_" + skills[i];
			button.transform.SetParent(transform, true);
			button.transform.localScale = new Vector3(1f, 1f, 1f);
			button.transform.localPosition = buttonPosition;
			// Example: start x 0 and distance 80 place three enabled buttons at 0, 80 and 160.
			buttonPosition.x += distance;
			button.setParametrs(activeSkillSprites[p], skillPress, getFuncName(skills[i]), SkillNeedColla[i], SkillActiveTime[p]);
			// Keeps the spawn position used by SKILL_RANDOM_RES.
			if ( getFuncName( skills[ i ] ) == "SKILL_RANDOM_RES" )
				random_res_position = transform.gameObject.GetComponent<RectTransform>().localPosition + button.GetComponent<RectTransform>().anchoredPosition3D;
		}
	}
	private void Start()
	{
		CImageHolder tip_image = GetComponentInChildren<CImageHolder>();
		int enabled_bonus_count = 0;
		for ( int i = 0; i < skills.Count; i++ )
		{
			if ( SkillNeedColla[ i ] > 0 ) enabled_bonus_count++;
		}
		// The tip sprite is picked by button count; with three enabled skills, index 3 is shown.
		tip_image.SetSpriteByIndex( enabled_bonus_count );
		tip_image.GetComponent<Image>().SetNativeSize();
	}
	
	
	private string getFuncName(E_SKILL_TYPE SKILL_TYPE)
	{
		switch(SKILL_TYPE)
		{
		case E_SKILL_TYPE.E_SKILL_FAST_SPEED: 	return "SKILL_SPEED_UP"; 		
		case E_SKILL_TYPE.E_SKILL_FREEZE: 		return "SKILL_FREEZE";
		case E_SKILL_TYPE.E_SKILL_RANDOM_RES: 	return "SKILL_RANDOM_RES";	
		case E_SKILL_TYPE.E_SKILL_PLUS_RES: 	return "SKILL_PLUS_RES";		
		case E_SKILL_TYPE.E_SKILL_MORE_RES: 	return "SKILL_MORE_RES";	
		case E_SKILL_TYPE.E_SKILL_PLUS_WORKER: 	return "SKILL_ADD_WORKER";		
		// Unknown types fall back to the speed skill.
		default: return "SKILL_SPEED_UP";
		}
	}
	
	private void skillPress(string f_name)
	{

		if ( CInGameAwards.Instance != null )
			CInGameAwards.Instance.addProgress( "ach_bonus", 1 );
		// Starts the coroutine by name on this component.
		StartCoroutine(f_name);
	}
	public static float activeTimeWithBonus(float _time)
	{
		// Example: 10 seconds with a 20 percent bonus gives 12; without a hero skills instance the
		// time is unchanged.
		return CInGameHeroSkills.Instance? _time + _time * (CInGameHeroSkills.Instance.skill_bonus_time_percent / 100f) : _time;
	}
	

	//Skills
	IEnumerator SKILL_SPEED_UP()
	{
		// The same 1.5 is taken back after the active time with bonus.
		CUnitController.Instance.speedUp(1.5f);
		yield return new WaitForSeconds( activeTimeWithBonus( SkillActiveTime[ (int)E_SKILL_TYPE.E_SKILL_FAST_SPEED ] ) );
		CUnitController.Instance.speedUp(-1.5f);
	}
	
	IEnumerator SKILL_FREEZE()
	{
		float timerChange = 5;
		// Moves the level timer once; there is nothing to undo.
		CLevelTiming.Instance.ChangeCurentTimer(-timerChange);
		yield break;
	}

	IEnumerator SKILL_RANDOM_RES()
	{
		CLevelController.Instance.AddRandomRes( random_res_position );
		yield break;
	}
	IEnumerator SKILL_ADD_WORKER() {

		CUnitController.Instance.MagickWorkerSetActiv( true );
		yield return new WaitForSeconds(activeTimeWithBonus(SkillActiveTime[(int)E_SKILL_TYPE.E_SKILL_PLUS_WORKER]));
		CUnitController.Instance.MagickWorkerSetActiv( false );
	}
	
	IEnumerator SKILL_MORE_RES()
	{
		int addCount = 10;
		int[] resourcesSet = { 0, 2, 3, 4 };
		for (int i = 0; i < resourcesSet.Length; i++) {
			CLevelController.Instance.addBonusIncomeResource( ResourceList.BaseResources[resourcesSet[i]], addCount);
		}
		// Waits the plain active time, without the hero bonus, then removes the same 10 from each
		// income.
		yield return new WaitForSeconds(SkillActiveTime[(int)E_SKILL_TYPE.E_SKILL_MORE_RES]);
		for (int i = 0; i < resourcesSet.Length; i++) {
			CLevelController.Instance.addBonusIncomeResource( ResourceList.BaseResources[resourcesSet[i]], -addCount);
		}
	}

	IEnumerator SKILL_PLUS_RES() {
		// Grants 20 of each base resource except the second one, which is the one skills cost.
		ResourceList res = new ResourceList( new int[] { 20, 0, 20, 20, 20} );
		CLevelController.Instance.AddResource( res );
		yield break;
	}
}
}
