using System.Collections.Generic;
using GALMEZA.Patterns;
using GameItems;
using Zenject;


/// <summary>
/// класс событий(EventAggregator), посылает цепочку события сообщений в основной слой игры
/// вызывает функции подписчиков через сясс EventManager.
/// </summary>
public class EventAggregator
{
    // инжектим все необходимые подписчикам сигналы
    private CraftSignal _craft;
    private PlayerSignal _player;
    private InventorySignal _inventory;
    private AttackSignal _attack;
    private EventAggregatorSignal _mySignal;

    /// <summary>
    /// Хранятся события, какие игроки получили в исполнении.
    /// Передавать ТОЛЬКО копию
    /// </summary>
    Dictionary<string, string> _recievedEvents = new Dictionary<string, string>();

    /// <summary>
    /// Private constructor, so instances come only from Zenject; the four signal listeners are
    /// registered here.
    /// </summary>
    private EventAggregator(
        EventAggregatorSignal eventSignal,
        CraftSignal craft,
        PlayerSignal player,
        InventorySignal inventory,
        AttackSignal attack)
    {
        _craft = craft;
        _player = player;
        _mySignal = eventSignal;
        _inventory = inventory;
        _attack = attack;
        // обращаемся к сигналу и говорим
        // что мы слушаем сигнал и будем вызывать метод 'OnCraftEventRecieved'
        _craft.Listen(OnCraftEventRecieved);
        _player.Listen(OnEventRecieved);
        _inventory.Listen(OnInventoryRecieved);
        _attack.Listen(OnAttackRecieved);

        
    }

    /// <summary>
    /// Инъекция списка сообщений
    /// </summary>
    public void SetRecievedEvents(Dictionary<string, string> events)
    {
        // Copies the given events so later changes by the caller do not leak in.
        _recievedEvents = new Dictionary<string, string>(events);
    }

    /// <summary>
    /// Возвращает копию списка сообщений
    /// </summary>
    public Dictionary<string, string> GetRecievedEvents()
    {
        // A copy is returned so callers cannot change the cache.
        return new Dictionary<string, string>(_recievedEvents);
    }
    
    ///<summary>
    /// запустить фильтрацию сообщения, фильтр должен обработать сообщение так, чтобы получить валидную
    /// ссылку на метод. после обработки сообщения нужно вызвать метод OnEventRecieved(action:string, value:string);
    ///</summary>  
    public void ReportEvent(string eventName)
    {   
        OnEventRecieved(eventName, string.Empty);
    }

    public void ReportEvent(string eventName, string value)
    {
        OnEventRecieved(eventName, value);
    }

    ///<summary>когда мы получили сообщение, мы его кладем в кеш и посылаем в свою шину</summary>
    private void OnEventRecieved(string action, string value)
    {
        // Only the latest value is kept per key; a repeated event overwrites the earlier one.
        if (_recievedEvents.ContainsKey(action))
        {
            _recievedEvents[action] = value;
        }
        else
        {
            _recievedEvents.Add(action, value);
        }
        
        // Only the key is fired on the signal; listeners read the value through GetEventValue.
        _mySignal.Fire(action);
    }


    /// <summary>
    /// метод вызывается при получении события, метод проверяет комплитнул ли EventManager
    /// *выполнение* данного события
    /// </summary>
    private void OnCraftEventRecieved(string action, string itemID, string count)
    {
        // Key is action plus item id with no separator, e.g. CompleteCraft and 12 give
        // CompleteCraft12.
        OnEventRecieved(action + itemID, count);
    }
    private void OnInventoryRecieved(string action, string itemID, string count)
    {
        OnEventRecieved(action + itemID, count);
    }
    private void OnAttackRecieved(string action, string targetID, string weaponID)
    {
        // The weapon id is stored as the value under the action plus target key.
        OnEventRecieved(action + targetID, weaponID);
    }

    public bool IsEventExist(string eventName) 
    {
        return _recievedEvents.ContainsKey(eventName);
    }

    public string GetEventValue(string eventName)
    {
        // Missing events read as "0", the same as an event stored with value "0".
        return !IsEventExist(eventName) ? "0" : _recievedEvents[eventName];
    }
    
}
