/*
 * Names four button kinds used with test equipment objects.
 */
namespace AppFrameWork.TestEquipmentObj
{
    public enum ButtonType {
        DeleteButton,
        EditButton,
        ConnectButton,
        EquipmentIOButton
    }
}
