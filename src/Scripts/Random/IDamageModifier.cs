/*
 * Contract that takes a Damage struct by value and returns the modified copy.
 */
namespace Game.Code.Scripts.Random {
    public interface IDamageModifier {
        Damage ModifyDamage(Damage damage);
    }
}
