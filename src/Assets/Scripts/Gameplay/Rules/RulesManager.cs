/*
 * Runs the current level's rules over one shared Stats object. InitializeWithRules stores the win
 * and lose lists, resets Stats and lets each rule write its starting values. Update then counts
 * the clock down each frame, and gameplay code asks whether any win or lose rule holds, which rule
 * caused the loss, and what to draw on the HUD. Scoring and points display are on when any single
 * rule asks for them.
 */
using System.Collections.Generic;
using Common.Managers;
using Gameplay.States;
using UnityEngine;

namespace Gameplay.Rules
{
    public class RulesManager : Manager
    {
        public Stats stats { get; private set; }
        private List<Rule> winRules;
        private List<Rule> loseRules;
	    private bool scoreRules;
	    private bool showsPoints;

        private float initTime;

        public override void Init()
        {
            Clear();
        }

        /// <summary>
        /// The given lists are kept rather than copied, so changing them later changes what the
        /// checks see.
        /// </summary>
        public void InitializeWithRules(List<Rule> win, List<Rule> lose)
        {
            winRules = win;
            loseRules = lose;

            scoreRules = false;
            showsPoints = false;

            // Sentinel values go in before the rules write theirs. Lose rules run after win rules,
            // so a field set by both, such as maxTime, keeps the lose rule's value.
            stats.Clear();
            foreach (var rule in winRules)
            {
                rule.Initialize(stats);

                if (rule.AllowsScoring())
                {
                    scoreRules = true;
                }
                if (rule.ShowsPoints())
                {
                    showsPoints = true;
                }
            }

            foreach (var rule in loseRules)
            {
                rule.Initialize(stats);

                if (rule.AllowsScoring())
                {
                    scoreRules = true;
                }
                if (rule.ShowsPoints())
                {
                    showsPoints = true;
                }
            }

            // Start of the clock that Update measures from.
            initTime = Time.time;
        }

        public void Clear()
        {
            // A fresh Stats has zeroed fields; the sentinel values only come from Stats.Clear
            // inside InitializeWithRules.
            stats = new Stats();
            winRules = new List<Rule>();
            loseRules = new List<Rule>();
        }

        void Update()
        {
            // Example: maxTime 30, initialized at Time.time 12, now 20, gives 30 - 8 = 22 seconds
            // left. Without a time rule maxTime stays float.MaxValue and never runs out.
            stats.remainingTime = stats.maxTime - (Time.time - initTime);
        }

        /// <summary>
        /// Any single win rule is enough; an empty list never wins.
        /// </summary>
        public bool CheckWinRules()
        {
            foreach (var rule in winRules)
            {
                if (rule.CheckRule(stats))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any single lose rule is enough; which one matters only to GetLoseDescription.
        /// </summary>
        public bool CheckLoseRules()
        {
            foreach (var rule in loseRules)
            {
                if (rule.CheckRule(stats))
                {
                    return true;
                }
            }

            return false;
        }

	    public bool HasScoreRules(){
	    	return scoreRules;
	    }

        /// <summary>
        /// Win rules draw first, then lose rules.
        /// </summary>
        public void ApplyRulesToGameplayConnector(GameplayStateConnector connector)
        {
            foreach (var rule in winRules)
            {
                rule.ApplyStatsToConnector(stats, connector);
            }

            foreach (var rule in loseRules)
            {
                rule.ApplyStatsToConnector(stats, connector);
            }
        }

	    public bool ShowsPoints(){
	    	return showsPoints;
	    }

	    public string GetLoseDescription()
	    {
            // Returns the text of the first holding lose rule in list order, or an empty string
            // when none holds.
            foreach (var rule in loseRules)
            {
                if (rule.CheckRule(stats))
                {
                    return rule.GetLoseDescription();
                }
            }

	        return string.Empty;
	    }
    }
}
