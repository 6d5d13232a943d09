/*
 * Opens the skateboard info panel for the skateboard held by the PetUIModel above the clicked
 * button. SetSkateboard runs before OpenCloseUICmd shows the panel, and nothing happens when the
 * model or the PetInfoUI component is absent.
 */
namespace Assets.Scripts.Button_Commands
{
    using UnityEngine;

    public class ShowSkateboardInfoUICmd : ICommand
    {
        private readonly PetUIModel _petUiModel;

        public ShowSkateboardInfoUICmd(UIButton button)
        {
            if (button != null)
            {
                _petUiModel = button.GetComponentInParent<PetUIModel>();
            }
        }

        public void Do()
        {
            if (_petUiModel != null)
            {
                var petSkateBoardInfoUi = UnitySingleton<UIManager>.Instance.SkateboardInfoUI.GetComponent<PetInfoUI>();
                if (petSkateBoardInfoUi != null)
                {
                    petSkateBoardInfoUi.SetSkateboard(_petUiModel.Skateboard);

                    OpenCloseUICmd openUIcmd = new OpenCloseUICmd(true, UIType.SkateboardInfo);
                    openUIcmd.Do();
                }
            }
        }
    }
}
