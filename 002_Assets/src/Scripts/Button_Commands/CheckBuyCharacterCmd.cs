/*
 * Command behind a character purchase button. The constructor takes the character from the nearest
 * AvailableCharModel up the button's hierarchy, or failing that from a CharacterInfoUI. Do checks
 * the player's balance, then either opens a confirm dialog whose accept callback sends the buy
 * request to the server or shows a shortage message.
 */
using UnityEngine;

namespace Assets.Scripts.Button_Commands
{
    public class CheckBuyCharacterCmd : ICommand
    {
        #region Fields
        private Character _character;

        #endregion

        #region Ctor
        public CheckBuyCharacterCmd(UIButton button)
        {
            if (button != null)
            {
                AvailableCharModel availableCharModel = button.GetComponentInParent<AvailableCharModel>();
                if (availableCharModel != null)
                {
                    _character = availableCharModel.Character;
                    // An AvailableCharModel takes priority, and CharacterInfoUI is only searched
                    // when none is found.
                    return;
                }

                CharacterInfoUI characterInfoUI = button.GetComponentInParent<CharacterInfoUI>();
                if (characterInfoUI != null)
                {
                    _character = characterInfoUI.Character;
                }
            }
        }
        #endregion

        #region Methods
        private void BuyIt()
        {
            UnitySingleton<ServerRequest>.Instance.BuyCharacter(_character.ID);
        }

        public void Do()
        {
            if (_character == null)
            {
                // A null button, or no source for the character, leaves _character null, and the
                // command does nothing.
                return;
            }

            bool isLockedCharacter = UnitySingleton<GameManager>.Instance.IsLockedCharacter(_character);
            // Locked characters are priced in Jewel against HumanDiamond and others in GoldCoin
            // against HumanGold, with the player value cast to uint before the comparison.
            // Example: a locked character, 50 Jewel and HumanDiamond 80 gives false, so the jewel
            // shortage message is shown.
            bool canBuyIt = isLockedCharacter?
                ((uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("Jewel") >= _character.HumanDiamond) 
                : 
                ((uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("GoldCoin") >= _character.HumanGold);

            string callbackMessage = DataTableManager.GetString((ushort)5068);
            string no = DataTableManager.GetString((ushort)5067);
            if (canBuyIt)
            {
                // The arguments in order are the price, a currency label chosen by
                // isLockedCharacter, and the character's name.
                string message = string.Format(
                    DataTableManager.GetString((ushort)5216),
                    isLockedCharacter ? _character.HumanDiamond : _character.HumanGold,
                    isLockedCharacter ? DataTableManager.GetString((ushort)5159) : DataTableManager.GetString((ushort)5158),
                    _character.HumanNAME);

                // BuyIt runs only if the player accepts, and the balance is not checked again at
                // that point.
                SharedMsgUI.Instance.ShowMsg(message, callbackMessage, no, (BuyIt), null);
            }
            else
            {
                if (isLockedCharacter)
                {
                    SharedMsgUI.Instance.ShowNotEnoughJewel();
                }
                else
                {
                    SharedMsgUI.Instance.ShowNotEnoughCoin();
                }
            }
        }
        #endregion

    }
}
