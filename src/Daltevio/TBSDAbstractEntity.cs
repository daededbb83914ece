// The game's own class (missing from the first commit): a named quantity of the system-dynamics model (stocks and flows).
namespace Daltevio
{
    public abstract class TBSDAbstractEntity
    {
        public string name;
        public float value;

        protected TBSDAbstractEntity(string name, float value)
        {
            this.name = name;
            this.value = value;
        }
    }
}
