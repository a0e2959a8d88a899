/*
 * Base class of the game tests, which run one after another because the engine and managers are
 * static; each test object starts a fresh game. Helpers click active buttons found by label or
 * name and run one frame after, read visible texts, advance time, seed finished levels, play into
 * a level, shoot by dragging from the screen centre and check the log for errors.
 */
using System;
using System.Linq;
using Common.Managers;
using Common.Managers.States;
using Gameplay;
using Gameplay.Enemies;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// Drives the game as the example host does: a fresh engine and start for each test.
    public abstract class GameDriver
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins from a newly loaded main
        /// scene.
        /// </summary>
        protected GameDriver()
        {
            StartGame();
        }

        protected static void StartGame()
        {
            Host.Reset();
            Host.log = null;
            MainScene.Load();
            // One frame after loading lets the scene's objects start before the first check.
            Host.Frame();
        }

        protected static State current
        {
            get { return Manager.Get<StateMachineManager>().currentState; }
        }

        protected static void Run(float seconds)
        {
            Host.Run(seconds);
        }

        protected static Button FindButton(string name)
        {
            Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled).ToArray();
            // Labels win over object names: level buttons are found by their number, others such
            // as playButton by name.
            return buttons.FirstOrDefault(b => b.GetComponentInChildren<Text>() != null && b.GetComponentInChildren<Text>().text == name)
                ?? buttons.FirstOrDefault(b => b.name == name);
        }

        protected static void Click(string name)
        {
            Button button = FindButton(name);
            Assert.True(button != null, "no active button " + name + " in " + current.GetType().Name);
            button.onClick.Invoke();
            // A frame after the click lets the resulting state change happen before the caller
            // asserts.
            Host.Frame();
        }

        protected static string[] Texts()
        {
            return UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled).Select(t => t.text).ToArray();
        }

        /// From the title to the level map, then into the level (through the ranking start screen): its rules (or tutorial) are closed.
        protected static void PlayLevel(int levelNo)
        {
            if (!(current is Gameplay.States.ChooseLevelState))
            {
                Click("playButton");
            }
            Click(levelNo.ToString());
            // Ranking levels first show a start screen with its own play button.
            if (current is Gameplay.States.StartLevelState)
            {
                Click("playButton");
            }
            Run(0.5f);
            // After half a second for the level to load, level 1 closes its tutorial with ok and
            // every other level its rules with start.
            Click(levelNo == 1 ? "okButton" : "startButton");
            Run(0.2f);
        }

        protected static void FinishLevels(int count)
        {
            for (int levelNo = 1; levelNo <= count; levelNo++)
            {
                // Each level is marked finished with empty stats; a count of 0 marks none.
                Manager.Get<LevelsManager>().FinishedLevel(Manager.Get<LevelsManager>().GetConfigWithNo(levelNo), new Gameplay.Rules.Stats());
            }
        }

        /// Drag from the screen centre by (dx, dy), wait until the weapon is ready, release.
        protected static void Shoot(float dx = 0f, float dy = 0f, float hold = 0.5f)
        {
            Host.MouseDown(new Vector2(640f, 360f));
            Host.Frame();
            Host.MouseMove(new Vector2(640f + dx, 360f + dy));
            Host.Frame();
            Host.MouseMove(new Vector2(640f, 360f));
            // Held half a second by default, since a press released after 0.1 s fires nothing.
            Run(hold);
            Host.MouseUp();
            Host.Frame();
        }

        protected static Enemy[] LiveEnemies()
        {
            // Killed enemies can stay in the scene, so they are filtered out.
            return UnityEngine.Object.FindObjectsOfType<Enemy>().Where(e => !e.isDead).ToArray();
        }

        protected static void AssertNoErrors()
        {
            string error = Host.logs.FirstOrDefault(l => l.StartsWith("[error]"));
            Assert.True(error == null, error);
        }
    }
}
