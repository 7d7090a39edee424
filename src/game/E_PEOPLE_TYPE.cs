namespace game
{
    /// <summary>
    /// Who does a stage's work: a walking worker, the hero, the object's own timer or a click on it.
    /// </summary>
    public enum E_PEOPLE_TYPE
    {
        E_WORKER,
        E_HERO,
        E_TIME,
        E_CLICK
    }
}
