/*
 * Logs the results of a few LINQ queries at start. A left click saves a Dog as JSON through
 * EncryptedPlayerPrefs, and a right click reads it back and logs it.
 */
using System;
using UnityEngine;
using System.Linq;

public class LinqExamples : MonoBehaviour
{
    [System.Serializable]
    public class Dog
    {
        public int age;
        public string breed;

        public override string ToString()
        {
            return age + " " + breed;
        }
    }

    private void Start()
    {
        Example1();
        Example2();

        Example3();
        Example4();
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            WriteDataToPlayerPrefs();
        }

        if(Input.GetMouseButtonDown(1))
        {
            LoadDataFromPlayerPrefs();
        }
    }

    private void WriteDataToPlayerPrefs()
    {
        string dog1Json = JsonUtility.ToJson(new Dog() { age = 20, breed = "Unknown" });

        EncryptedPlayerPrefs.SetString("dog1", dog1Json, true);
        EncryptedPlayerPrefs.Save();
    }

    private void LoadDataFromPlayerPrefs()
    {
        // Reads back the JSON written by WriteDataToPlayerPrefs. Dog's ToString formats the logged
        // text as age, then breed.
        Dog dog1 = JsonUtility.FromJson<Dog>(EncryptedPlayerPrefs.GetString("dog1"));
        Debug.Log("Dog1 " + dog1);
    }

    private void Example1()
    {
        Debug.Log("EX 1: ");
        object[] x = { "5", "20", "10", "4", "6" };
        // Cast<string> succeeds because every element is a string. Any other element type would
        // throw InvalidCastException when ToArray enumerates it.
        var y = x.Cast<string>().ToArray();

        for (int i = 0; i < y.Length; i++)
        {
            Debug.Log(y[i]);
        }
    }

    private void Example2()
    {
        Debug.Log("EX 2: ");
        int[] x = { 5, 10, 12, 22, 59 };

        // Keeps 22 and 59.
        var y = x.Where(value => value > 15).ToArray();

        for (int i = 0; i < y.Length; i++)
        {
            Debug.Log(y[i]);
        }
    }

    private void Example3()
    {
        Debug.Log("EX 3: ");
        int[] x = { 12, 22, 5, 10, 59 };

        // Sorted ascending: 5, 10, 12, 22, 59.
        var y = x.OrderBy(value => value).ToArray();

        for (int i = 0; i < y.Length; i++)
        {
            Debug.Log(y[i]);
        }
    }

    private void Example4()
    {
        Debug.Log("EX 4: ");
        Dog[] dogs = 
        {
            new Dog()
            {
                age = 5,
                breed = "German"
            },
            new Dog()
            {
                age = 4,
                breed = "Small"
            },
            new Dog()
            {
                age = 15,
                breed = "Small"
            },
            new Dog()
            {
                age = 12,
                breed = "British"
            },
            new Dog()
            {
                age = 17,
                breed = "German"
            },
            new Dog()
            {
                age = 5,
                breed = "Russian"
            },new Dog()
            {
                age = 20,
                breed = "Russian"
            },
        };

        // Both bounds are exclusive, so ages 4, 17 and 20 drop out. That leaves the German 5,
        // Small 15, British 12 and Russian 5, in array order.
        var x = dogs.Where(dog => dog.age > 4 && dog.age < 17).ToArray();

        for (int i = 0; i < x.Length; i++)
        {
            Debug.Log(x[i]);
        }
    }
}
