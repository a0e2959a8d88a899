/*
 * Builds the rules panel shown before a level starts. Awake wires three buttons to delegates that
 * the owning state assigns, and hides the wind row. FillWithRules merges the level's win and lose
 * rules and sorts them by displayPriority. It then adds one prefab row for each of the first three
 * rules that has a tutorial description, and appends the wind row when the level has wind.
 */
using System;
using System.Collections.Generic;
using Common.Managers.States.UI;
using Gameplay.Rules;
using UnityEngine;
using UnityEngine.UI;
	
namespace Gameplay.States
{
    public class DisplayRulesStateConnector : UIConnector
	{
		public Text levelText;
		public RectTransform rulesContainer;
		public GameObject rulePrefab;
		public GameObject windRuleGameObject;
      public Button soundOnOffButton;
		public Button startButton;
      public Button achievementsButton;

        public OnSoundOnOffButtonClicked onSoundOnOffButtonClicked;
		public OnStartButtonClicked onStartButtonClicked;
		public OnAchievementsButtonClicked onAchievementsButtonClicked;

		public delegate void OnSoundOnOffButtonClicked();
		public delegate void OnStartButtonClicked();
		public delegate void OnAchievementsButtonClicked();

		private void Awake()
		{
			AssertNotNull(
				levelText,
				rulesContainer,
				rulePrefab,
				windRuleGameObject,
				soundOnOffButton,
				startButton
			);

            // Each listener reads its delegate at click time, so callbacks can be assigned or
            // replaced after Awake. A null delegate makes the click do nothing.
            soundOnOffButton.onClick.AddListener(() =>
            {
                if (onSoundOnOffButtonClicked != null)
                    onSoundOnOffButtonClicked();
            });
			
			startButton.onClick.AddListener(() =>
			{
			    if (onStartButtonClicked != null)
                    onStartButtonClicked();
			});
			
			achievementsButton.onClick.AddListener(() =>
            {
                if (onAchievementsButtonClicked != null)
                    onAchievementsButtonClicked();
			});

			// The wind row stays hidden until FillWithRules finds a windy level.
			windRuleGameObject.SetActive(false);
		}

		public void SetLevel(int levelNo)
		{
			levelText.text = levelNo.ToString();
		}
		
		public void FillWithRules(List<Rule> winRules, List<Rule> loseRules, bool wind)
		{
            // Copying first keeps AddRange and Sort from modifying the caller's winRules list.
            List<Rule> rules = new List<Rule>(winRules);
            rules.AddRange(loseRules);
            // The sort is ascending, so lower displayPriority rows come first; priorities 2, 0, 1
            // become 0, 1, 2.
            rules.Sort((r1, r2) => r1.displayPriority - r2.displayPriority);

            int displayedRules = 0;
            // Only the first three sorted rules are considered, and one skipped for an empty
            // description still uses up a slot. With five rules where the second has no
            // description, rows appear for indices 0 and 2 only.
            for (int i = 0; i < Mathf.Min(rules.Count, 3); i++)
            {
                Rule rule = rules[i];
	            if (String.IsNullOrEmpty(rule.GetTutorialDescription()))
		            continue;
	            displayedRules++;

                GameObject gameObject = (GameObject)Instantiate(rulePrefab);
                gameObject.transform.SetParent(rulesContainer, false);

				Sprite sprite = GetSpriteFor(rule);
				gameObject.GetComponentInChildren<Image>().sprite = sprite;
				gameObject.GetComponentInChildren<Text>().text = rule.GetTutorialDescription();
				gameObject.name = "Rule";

                // The name suffix uses the rule's index rather than the row count, so skipped
                // rules leave gaps such as "Rule", "Rule (2)".
                if (i > 0)
                    gameObject.name += " (" + i + ")";
            }
			
			// Deactivating and reactivating an already active panel re-runs OnDisable and OnEnable
			// on it and its children after the rows are added.
			if (this.gameObject.activeSelf)
			{
				this.gameObject.SetActive(false);
				this.gameObject.SetActive(true);
			}

		    bool windRuleCanFit = displayedRules < 4;
		    if (wind && windRuleCanFit)
		    {
				// Detaching and reattaching moves the wind row to the last sibling, after the rule
				// rows. The scale is reset because SetParent keeps world scale by default, which
				// can leave a different local scale.
				windRuleGameObject.SetActive(true);
				windRuleGameObject.transform.SetParent(null);
				windRuleGameObject.transform.SetParent(rulesContainer);
				windRuleGameObject.transform.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// Resources.Load returns null when no sprite exists at the rule's icon path, leaving the
		/// row's Image without a sprite.
		/// </summary>
		private Sprite GetSpriteFor(Rule rule)
		{
			return Resources.Load<Sprite>(rule.GetPathToIcon());
		}
	}
}
