/*
 * UI side of the level selection screen: builds one tile per level inside a grid, marks each tile
 * as blocked, available or finished, and forwards button clicks through delegates the state
 * assigns.
 */
using System.Collections.Generic;
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay.States
{
	public class ChooseLevelStateConnector : Common.Managers.States.UI.UIConnector
    {
        /// <summary>
        /// Parent for the generated level tiles.
        /// </summary>
        public GridLayoutGroup levelsGrid;
        /// <summary>
        /// Must have children named "1", "2" and "3", one per level state.
        /// </summary>
        public GameObject levelPrefab;
        public ScrollRect scrollRect;
        public Button returnButton;
        public Button soundOnOffButton;
	    public Button achievementsButton;

	    public delegate void OnLevelClicked(LevelConfig levelConfig);
		public OnLevelClicked onLevelClicked;

	    public delegate void OnReturnClicked();
	    public OnReturnClicked onReturnButtonClicked;

	    public delegate void OnSoundOnOffButtonClicked();
	    public OnSoundOnOffButtonClicked onSoundOnOffButtonClicked;

	    public delegate void OnAchievementsButtonClicked();
	    public OnAchievementsButtonClicked onAchievementsButtonClicked;

	    /// <summary>
	    /// Sprites already loaded, keyed by icon path, so levels sharing an icon load it once per
	    /// fill.
	    /// </summary>
	    private Dictionary<string, Sprite> loadedLocationIcons = new Dictionary<string, Sprite>(); 

        /// <summary>
        /// Listeners are wired once here and read the delegates only when clicked, so the state may
        /// assign or replace them later; with no delegate set, a click does nothing.
        /// </summary>
        void Awake()
        {
            soundOnOffButton.onClick.AddListener(() =>
            {
                if (onSoundOnOffButtonClicked != null)
                {
                    onSoundOnOffButtonClicked();
                }
            });

            returnButton.onClick.AddListener(() =>
            {
                if (onReturnButtonClicked != null)
                {
                    onReturnButtonClicked();
                }
            });

            achievementsButton.onClick.AddListener(() =>
            {
                if (onAchievementsButtonClicked != null)
                {
                    onAchievementsButtonClicked();
                }
            });
        }

		/// <summary>
		/// Tiles are added under the grid; existing children are not removed here.
		/// </summary>
		public void FillWithLevels(List<LevelConfig> levelConfigs){
		    // The cache is reset on each fill, so icons are reloaded from Resources for a new
		    // list.
		    loadedLocationIcons.Clear();
            
            var manager = Manager.Get<LevelsManager>();

		    foreach (var config in levelConfigs)
		    {
                var levelGO = Instantiate(levelPrefab);
                FillLevelObject(manager, levelGO, config);
		        // False keeps the tile's local layout values so the grid can position it.
		        levelGO.transform.SetParent(levelsGrid.transform, false);
		    }

            // 1 is the top of a vertical ScrollRect, so the list opens at the first level.
            scrollRect.verticalNormalizedPosition = 1;
		}

        private void FillLevelObject(LevelsManager manager, GameObject levelGO, LevelConfig config)
        {
            // The tile variant is chosen from the level's state in LevelsManager.
            LevelsManager.LevelState state = manager.GetStateFor(config);

            string levelPrefabName = "";
            switch (state)
            {
                case LevelsManager.LevelState.BLOCKED:
                    levelPrefabName = "3";
                    break;
                case LevelsManager.LevelState.AVAIBLE:
                    levelPrefabName = "2";
                    break;
                case LevelsManager.LevelState.FINISHED:
                default:
                    // FINISHED and any other state use variant "1".
                    levelPrefabName = "1";
                    break;
            }

            // Exactly the child named for the state stays active; every other child is hidden, so
            // one prefab serves all three looks.
            for (int i = 0; i < levelGO.transform.childCount; i++)
            {
                var levelType = levelGO.transform.GetChild(i);
                if (levelType.name == levelPrefabName)
                {
                    levelType.gameObject.SetActive(true);

                    // The first Text below the variant shows the level number.
                    var label = levelType.GetComponentInChildren<Text>();
                    if (label != null)
                    {
                        label.text = config.levelNo.ToString();
                    }

                    var button = levelType.GetComponentInChildren<Button>();
                    if (button != null)
                    {
                        // Each tile's listener captures its own level's config and sends it to
                        // onLevelClicked.
                        var thatConfig = config;
                        button.onClick.AddListener(() => onLevelClicked(thatConfig));
                    }

                    // Looks only for a direct child named "Background"; tiles without one keep
                    // their prefab sprite.
                    var imageParentTransform = levelType.FindChild("Background");
                    if (imageParentTransform != null)
                    {
                        var image = imageParentTransform.GetComponent<Image>();
                        if (image != null)
                        {
                            image.sprite = LoadBackgroundSprite(config);
                        }
                    }
                }
                else
                {
                    levelType.gameObject.SetActive(false);
                }
            }
        }

	    private Sprite LoadBackgroundSprite(LevelConfig config)
	    {
	        Sprite sprite;
	        var pathToIcon = config.pathToIcon;
	        // A missing resource is cached as null too, so its load is not repeated.
	        if (!loadedLocationIcons.TryGetValue(pathToIcon, out sprite))
	        {
	            sprite = Resources.Load<Sprite>(config.pathToIcon);
	            loadedLocationIcons[pathToIcon] = sprite;
	        }
	        return sprite;
	    }
    }
}
