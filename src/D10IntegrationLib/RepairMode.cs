/*
 * Three mode codes with explicit values one to three.
 */
namespace D10IntegrationLib
{
    public enum RepairMode
    {
        Parametre_Yukleme = 1,
        Uzaktan_Yukleme = 2,
        Pos_Servis_Menu = 3
    }
}
