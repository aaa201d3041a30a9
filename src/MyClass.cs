using System.Collections.Generic;

/// <summary>
/// Every constructed instance is added to a static list that keeps it reachable.
/// </summary>
class MyClass
{
    // Constructor to add an instance to the list
    public MyClass()
    {
        _instances.Add(this);
    }

    // Destructor (Finalizer) to remove an instance from the list
    ~MyClass()
    {
        // Because the static list holds a reference, the finalizer cannot run while the object is
        // listed, so this removal is not reached that way.
        _instances.Remove(this);
    }

    private static List<MyClass> _instances = new List<MyClass>();

    // Static method to retrieve all instances
    public static List<MyClass> GetAllInstances()
    {
        // Return a copy to prevent external modification of the original list
        return new List<MyClass>(_instances);
    }

    public void Test() {
        foreach (var instance in GetAllInstances()) {
            
        }
    }
}
