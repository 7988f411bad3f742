namespace TG_CharStateMachine
{
}
