/*
 * Opens the character info panel for the character of the CharacterBorder above the clicked
 * button. The character is handed to CharacterInfoUI before the panel is shown through
 * OpenCloseUICmd.
 */
namespace Assets.Scripts.Button_Commands
{
    using UnityEngine;

    public class ShowCharacterInfoUICmd : ICommand
    {
        private CharacterBorder _availableCharModel;

        public ShowCharacterInfoUICmd(UIButton button)
        {
            if (button != null)
            {
                _availableCharModel = button.GetComponentInParent<CharacterBorder>();
            }
        }

        public void Do()
        {
            // Returning while the panel is already open stops a second click from swapping the
            // character under the open panel.
            if (UnitySingleton<UIManager>.Instance.CharacterInfoUI.activeInHierarchy)
                return;

            if (_availableCharModel != null)
            {
                var characterInfoUI = UnitySingleton<UIManager>.Instance.CharacterInfoUI.GetComponent<CharacterInfoUI>();

                if (characterInfoUI != null)
                {
                    characterInfoUI.SetCharacter(_availableCharModel.Character);

                    OpenCloseUICmd openUIcmd = new OpenCloseUICmd(true, UIType.CharacterInfo);
                    openUIcmd.Do();
                }
            }
        }
    }
}
