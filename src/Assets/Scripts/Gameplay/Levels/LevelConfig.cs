/*
 * Describes one level as serializable data and turns its configured win and lose rules into the
 * rule lists used at runtime, adding implied lose rules from its flags.
 */
using System;
using System.Collections.Generic;
using Gameplay.Enemies;
using Gameplay.Rules;
using UnityEngine;

namespace Gameplay
{
    [Serializable]
    public class LevelConfig
    {
        /// <summary>
        /// Name of scene that will be loaded.
        /// </summary>
        public string sceneName = "Scene0";

        [Range(-1f, 1f)]
        public float wind = 0;
        public SerializedLevelWinRule winRule;
        public SerializedLevelLoseRule loseRule;
        public bool canDie;
        public List<EnemiesSpawnConfiguration> enemies = new List<EnemiesSpawnConfiguration>();
        public bool cantHitForbiddenTargets = true;

        /// <summary>
        /// LevelsManager.Init sets this to the 1-based list position. levelIndex and showsTutorial
        /// derive from it, so they only hold meaningful values after that call.
        /// </summary>
        [HideInInspector]
        public int levelNo;
        [HideInInspector]
        public float editorHeight = 16f;

        public string pathToIcon
        {
            get { return "Locations/" + sceneName + "/Icon"; }
        }

        public int levelIndex
        {
            get { return levelNo - 1; }
        }

        public bool showsTutorial
        {
            get { return levelNo == 1; }
        }

        public List<Rule> GetWinRules()
        {
            var rules = new List<Rule>();
            var winRule = this.winRule.GetRule();
            // Flags an OutOfTimeRule so it can tell it was produced as the win rule; no other rule
            // type is touched.
            if (winRule is OutOfTimeRule)
            {
                (winRule as OutOfTimeRule).hackyWayToDetermineIfItsWinningRule = true;
            }
            rules.Add(winRule);
            return rules;
        }
        public List<Rule> GetLoseRules()
        {
            var rules = new List<Rule>();
            var loseRule = this.loseRule.GetRule();
            rules.Add(loseRule);
            // An implied rule is added only when the configured rule isn't already of that type,
            // while OutOfTargetsRule is appended regardless. Example: loseRule DieRule, with
            // canDie and cantHitForbiddenTargets true, gives DieRule, ForbiddenTargetKilledRule,
            // OutOfTargetsRule.
            if (canDie && !(loseRule is DieRule))
            {
                rules.Add(new DieRule());
            }
            if (cantHitForbiddenTargets && !(loseRule is ForbiddenTargetKilledRule))
            {
                rules.Add(new ForbiddenTargetKilledRule());
            }
            rules.Add(new OutOfTargetsRule());
            return rules;
        }
    }
}
