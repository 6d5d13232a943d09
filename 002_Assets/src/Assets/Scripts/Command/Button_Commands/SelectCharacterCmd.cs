/*
 * Selects the character shown on a list entry. The constructor captures the AvailableCharModel
 * found in the button's parents. Do passes that character's ID to GameManager.SelectCharacter and
 * then refreshes the CharacterUI panel so it shows the new choice.
 */
namespace Assets.Scripts.Button_Commands
{
    using UnityEngine;

    public class SelectCharacterCmd : ICommand
    {
        private AvailableCharModel _availableCharModel;

        public SelectCharacterCmd(UIButton button)
        {
            if (button != null)
            {
                _availableCharModel = button.GetComponentInParent<AvailableCharModel>();
            }
        }

        public void Do()
        {
            // A null button, a missing model or a model without a Character leaves the click
            // without effect.
            if (_availableCharModel != null && _availableCharModel.Character != null)
            {
                ushort id = _availableCharModel.Character.ID;
                UnitySingleton<GameManager>.Instance.SelectCharacter(id);
                CharacterUI test = UnitySingleton<UIManager>.Instance.CharacterUI.GetComponent<CharacterUI>();
                if (test != null)
                {
                    test.Refresh();
                }
            }
        }
    }
}
