/*
 * Selects the skateboard shown on an entry. The constructor captures the PetUIModel above the
 * button. Do passes the skateboard's ID to GameManager.SelectSkateboard and then refreshes the
 * PetUI on the skateboard panel; a null button or model does nothing.
 */
namespace Assets.Scripts.Button_Commands
{
    using UnityEngine;
    public class SelectSkateboardCmd : ICommand
    {
        private PetUIModel _petUiModel;
        public SelectSkateboardCmd(UIButton button)
        {
            if (button != null)
            {
                _petUiModel = button.GetComponentInParent<PetUIModel>();
            }
        }

        public void Do()
        {
            if (_petUiModel != null && _petUiModel.Skateboard != null)
            {
                ushort id = _petUiModel.Skateboard.ID;
                UnitySingleton<GameManager>.Instance.SelectSkateboard(id);
                var ui = UnitySingleton<UIManager>.Instance.SkateboardUI.GetComponent<PetUI>();
                if (ui != null)
                {
                    ui.Refresh();
                }
            }
        }
    }
}
