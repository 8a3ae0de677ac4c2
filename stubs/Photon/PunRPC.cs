// Stand-in for Photon PUN's PunRPC attribute (package not available here).
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
