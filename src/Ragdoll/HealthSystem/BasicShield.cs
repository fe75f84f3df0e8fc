using UnityEngine;

namespace Ragdoll.HealthSystem
{
    /// <summary>
    /// Obejktet som hanterar när ett skjöld upphämtas. Olika typer av skjöldupphämtningar skapas från denna class
    /// </summary>

    public class BasicShield : Shield
    {
                     
    }
}
