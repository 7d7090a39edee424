/*
 * Eight upgrade kinds, valued 0 to 7 in the order declared; reordering changes them.
 */
namespace game
{
    public enum E_UPGRADE_TYPE
    {
        E_FOOD_UPGRADE,
        E_MATER_UPGRADE,
        E_PUMP_UPGRADE,
        E_GOLD_UPGRADE,
        E_COLA_UPGRADE,
        E_TOOLS_UPGRADE,
        E_STORAGE_UPGRADE,
        E_WORKER_UPGRADE
    }
}
