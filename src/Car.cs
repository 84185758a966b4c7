/*
 * Describes one car loaded from the Configs/car JSON and, through the DataInst<Car> instance,
 * serves the whole list and lookups by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Car : DataInst<Car>
{ 
    public int id;
    public string name;
    public string sprite;
    public string engineSound;
    public float height;
    public float maxSpeed;
    public float addSpeed;
    public float brakeSpeed;
    public float dragSpeed;
    public string makings;//怎么制作
    public string coin;//价格
    public int pR;//摇奖概率(百万分之x)
    public int sorts;//种类

    private List<Car> _List_Car = new List<Car>();
    public List<Car> CarList
    {
        get 
        {
            // Loads on first access; an empty result is loaded again on each later access.
            if (_List_Car.Count <= 0)
            {
                _List_Car = GameDataMgr.LoadFromJson<Car>("Configs/car");
            }
            return _List_Car;
        }
    }
    public Car GetInfoByID(int _id)
    {
        // Returns the first car with that id, or null when none matches.
        return CarList.Where(s => s.id == _id).FirstOrDefault();
     
    }
}
