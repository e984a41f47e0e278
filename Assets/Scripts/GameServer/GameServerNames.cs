/*
 * The controller enums of namespace GameServer are the program's own; FSMEventType is the older
 * name of ControllerEventType, under which DuelSequenceManager sends the same events.
 */
global using GameServer;
global using FSMEventType = GameServer.ControllerEventType;
