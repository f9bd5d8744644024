namespace NorneVel.TableEvents.Model
{
}
