/*
 * Data for objects that move through numbered stages: each Stage lists its needs, income, workers,
 * work time and interaction, and CObjectConfig tracks which one is current. current_stage is
 * 1-based, so getCurrentStage returns arr_stage[current_stage - 1] and null for 0, negatives or
 * values past the end. setStageByName jumps to a stage by name and accepts a probability prefix.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
namespace game
{
	[Serializable]
	public class Stage
	{

        public string StageName;

		[Header("Need & Income")]
		public StageNeed Need;
		public StageIncom Incom;
		
        [Header("Workers")]
		public bool isTwoWorkerTypes;
		public StageNeedWorker[] Workers;
		public float WorkTime;

		[Header("Interaction")]
		public Interaction 	interaction;
		public bool  	isPapallelWorks = true;
	}

	[Serializable]
	public class CObjectConfig
	{
        public UnityEvent DefaultInteraction;

        public int current_stage = 1;
        public Stage[] arr_stage = new Stage[1];

		public Stage getStageByName(string _name)
		{
			for(int i=0; i < arr_stage.Length;i++)
				if(arr_stage[i].StageName == _name)
					return arr_stage[i];
			// Returns the first stage with that name, or null.
			return null;
		}

        public void setStageByName(string _name)
        {
            if (_name == "next") return;

            if (_name[0] == '%')
            {
                // Names like "%30Mine" carry a percent chance in the two digits. Random.Range(0,
                // 100) yields 0 to 99, so with 30 a roll of 30 or more (70%) just moves to the
                // next stage. A lower roll strips the three-character prefix and jumps to Mine.
                int prob = int.Parse(_name.Substring(1, 2));

                if (UnityEngine.Random.Range(0, 100) >= prob)
                { // Переходим на следующую стадию.
                    current_stage++;
                    return;
                }
                else
                {// Переходим на указанную стадию.
                    _name = _name.Remove(0, 3);
                }
            }

            Debug.Log("setStageByName " + _name);

            // With no break, the last stage with the name wins; no match leaves current_stage
            // unchanged.
            for (int i = 0; i < arr_stage.Length; i++)
                if (arr_stage[i].StageName == _name)
                    current_stage = i + 1;
        }

        public Stage getCurrentStage()
        {
            if (current_stage > 0 && current_stage <= arr_stage.Length)
                return arr_stage[current_stage - 1];
            else return null;
        }

    }

}
