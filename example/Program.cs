using System;
using SecureTypeForUnity;

// Uses the library as a Unity script would: secure fields read and written like plain ones.
ISecureTypeWrapper.SecureTypeHackEvent += () => Console.WriteLine("Memory tampering detected!");

SecureInt gold = 5432;
SecureFloat speed = 3.5f;
SecureBool alive = true;

int goldRead = gold;
float speedRead = speed;
bool aliveRead = alive;
Console.WriteLine($"gold = {goldRead}, speed = {speedRead}, alive = {aliveRead}");
Console.WriteLine($"gold == 5432: {gold == 5432}, speed == 3.5f: {speed == 3.5f}, alive.Equals(true): {alive.Equals(true)}");
