/*
 * Adds relay selection to a CharacterBorder card. A button click asks GameManager to make this
 * character the relay. ReflashContent compares this character with CurrentRelayCharacter and
 * switches the icons, the button's enabled state and its label.
 */
using System.Text;
using UnityEngine;
using Cynelor;

    /// <summary>
    /// 角色边框，用于字符、人形、魔宠
    /// </summary>
    public class RelayCharacterBorder : CharacterBorder
    {
        private const int tempSelectingString = 5055;
        private const int tempNormalString = 5056;
        [SerializeField]
        private UIButton setButton;
        [SerializeField]
        private UILabel btnLabel;
        [SerializeField]
        private UISprite selectedIcon;
        [SerializeField]
        private UISprite normalIcon;

        /// <summary>
        /// Registers the click handler once per instance; nothing here removes it.
        /// </summary>
        public void Awake()
        {
            if (setButton)
            {
                EventDelegate.Add(setButton.onClick, SetRelayCharacter);
            }
        }

        public override void SetCharacterData(Character character)
        {
            base.SetCharacterData(character);
            // Calls the base first, because ReflashContent reads the Character property that the
            // base sets.
            if (character == null) return;
            ReflashContent();
        }

        /// <summary>
        /// Public so it can be rerun after the relay changes; SetRelayCharacter does not refresh
        /// any card itself. Expects CurrentRelayCharacter to be non-null.
        /// </summary>
        public void ReflashContent()
        {
            if (this.Character == null) return;
            var currRelay = UnitySingleton<GameManager>.Instance.CurrentRelayCharacter;
            if (selectedIcon) selectedIcon.enabled = this.Character.ID == currRelay.ID;
            if (normalIcon) normalIcon.enabled = this.Character.ID != currRelay.ID;
            if (setButton) setButton.isEnabled = this.Character.ID != currRelay.ID;
            // Uses string 5055 for the current relay and 5056 otherwise; the button is disabled
            // for the current relay.
            if (btnLabel) btnLabel.text = (this.Character.ID == currRelay.ID) ? DataTableManager.GetString(tempSelectingString) : DataTableManager.GetString(tempNormalString);
        }

        private void SetRelayCharacter()
        {
            if (this.Character != null)
            {
                UnitySingleton<GameManager>.Instance.SelectRelayCharacter(this.Character.ID);
            }
        }
    }
