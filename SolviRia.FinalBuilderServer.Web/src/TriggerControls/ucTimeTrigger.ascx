<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.UserControls.ucTimeTrigger" %>
<table>
    <tr><td>Frequency</td><td>
        <asp:RadioButtonList ID="RadioButtonListFrequency" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" CausesValidation="false" OnSelectedIndexChanged="RadioButtonListFrequency_SelectedIndexChanged">
            <asp:ListItem Value="tfDaily" Text="Daily" Selected="True" />
            <asp:ListItem Value="tfWeekly" Text="Weekly" />
            <asp:ListItem Value="tfMonthly" Text="Monthly" />
            <asp:ListItem Value="tfOnceOff" Text="Once" />
            <asp:ListItem Value="tfInterval" Text="Interval" />
        </asp:RadioButtonList></td></tr>
    <tr id="RowTriggerTime" runat="server"><td>Time</td><td>
        <asp:DropDownList ID="cbHour" runat="server"><asp:ListItem>00</asp:ListItem><asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem><asp:ListItem>13</asp:ListItem><asp:ListItem>14</asp:ListItem><asp:ListItem>15</asp:ListItem><asp:ListItem>16</asp:ListItem><asp:ListItem>17</asp:ListItem><asp:ListItem>18</asp:ListItem><asp:ListItem>19</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>21</asp:ListItem><asp:ListItem>22</asp:ListItem><asp:ListItem>23</asp:ListItem></asp:DropDownList> :
        <asp:DropDownList ID="cbMinute" runat="server"><asp:ListItem>00</asp:ListItem><asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem><asp:ListItem>13</asp:ListItem><asp:ListItem>14</asp:ListItem><asp:ListItem>15</asp:ListItem><asp:ListItem>16</asp:ListItem><asp:ListItem>17</asp:ListItem><asp:ListItem>18</asp:ListItem><asp:ListItem>19</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>21</asp:ListItem><asp:ListItem>22</asp:ListItem><asp:ListItem>23</asp:ListItem><asp:ListItem>24</asp:ListItem><asp:ListItem>25</asp:ListItem><asp:ListItem>26</asp:ListItem><asp:ListItem>27</asp:ListItem><asp:ListItem>28</asp:ListItem><asp:ListItem>29</asp:ListItem><asp:ListItem>30</asp:ListItem><asp:ListItem>31</asp:ListItem><asp:ListItem>32</asp:ListItem><asp:ListItem>33</asp:ListItem><asp:ListItem>34</asp:ListItem><asp:ListItem>35</asp:ListItem><asp:ListItem>36</asp:ListItem><asp:ListItem>37</asp:ListItem><asp:ListItem>38</asp:ListItem><asp:ListItem>39</asp:ListItem><asp:ListItem>40</asp:ListItem><asp:ListItem>41</asp:ListItem><asp:ListItem>42</asp:ListItem><asp:ListItem>43</asp:ListItem><asp:ListItem>44</asp:ListItem><asp:ListItem>45</asp:ListItem><asp:ListItem>46</asp:ListItem><asp:ListItem>47</asp:ListItem><asp:ListItem>48</asp:ListItem><asp:ListItem>49</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>51</asp:ListItem><asp:ListItem>52</asp:ListItem><asp:ListItem>53</asp:ListItem><asp:ListItem>54</asp:ListItem><asp:ListItem>55</asp:ListItem><asp:ListItem>56</asp:ListItem><asp:ListItem>57</asp:ListItem><asp:ListItem>58</asp:ListItem><asp:ListItem>59</asp:ListItem></asp:DropDownList></td></tr>
</table>
<asp:Panel ID="pnlDatePicker" runat="server" Visible="false">
    Date <input type="date" onchange="var d = this.value.split('-'); if (d.length == 3) this.nextElementSibling.value = d[2] + '-' + d[1] + '-' + d[0];" /><asp:HiddenField ID="HiddenFieldOnceOffDate" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlDailySchedule" runat="server">
    <asp:RadioButton ID="rbEveryDay" runat="server" GroupName="Daily" Text="Every day" Checked="true" AutoPostBack="true" CausesValidation="false" OnCheckedChanged="rbEveryDay_CheckedChanged" /><br />
    <asp:RadioButton ID="rbWeekdays" runat="server" GroupName="Daily" Text="Weekdays" AutoPostBack="true" CausesValidation="false" OnCheckedChanged="rbEveryDay_CheckedChanged" /><br />
    <asp:RadioButton ID="rbEveryXdays" runat="server" GroupName="Daily" Text="Every" AutoPostBack="true" CausesValidation="false" OnCheckedChanged="rbEveryDay_CheckedChanged" />
    <asp:Panel ID="pnlEveryXdays" runat="server" Visible="false" style="display: inline">
        <asp:TextBox ID="txtEveryXdays" runat="server" Columns="4" Text="1" /> days
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtEveryXdays" Display="Dynamic" ErrorMessage="Enter the number of days." />
        <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtEveryXdays" Type="Integer" MinimumValue="1" MaximumValue="365" Display="Dynamic" ErrorMessage="Enter 1 to 365 days." />
    </asp:Panel>
</asp:Panel>
<asp:Panel ID="pnlEveryXweeks" runat="server" Visible="false">
    Every <asp:TextBox ID="txtEveryXweeks" runat="server" Columns="4" Text="1" /> weeks on
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtEveryXweeks" Display="Dynamic" ErrorMessage="Enter the number of weeks." />
    <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="txtEveryXweeks" Type="Integer" MinimumValue="1" MaximumValue="52" Display="Dynamic" ErrorMessage="Enter 1 to 52 weeks." /><br />
    <asp:CheckBox ID="chkSunday" runat="server" Text="Sunday" />
    <asp:CheckBox ID="chkMonday" runat="server" Text="Monday" />
    <asp:CheckBox ID="chkTuesday" runat="server" Text="Tuesday" />
    <asp:CheckBox ID="chkWednesday" runat="server" Text="Wednesday" />
    <asp:CheckBox ID="chkThursday" runat="server" Text="Thursday" />
    <asp:CheckBox ID="chkFriday" runat="server" Text="Friday" />
    <asp:CheckBox ID="chkSaturday" runat="server" Text="Saturday" />
</asp:Panel>
<asp:Panel ID="pnlMonthly" runat="server" Visible="false">
    <asp:RadioButton ID="rbDayOfMonth" runat="server" GroupName="Monthly" Text="Day" Checked="true" />
    <asp:DropDownList ID="cbDayOfMonth" runat="server"><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem><asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem><asp:ListItem>9</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem><asp:ListItem>13</asp:ListItem><asp:ListItem>14</asp:ListItem><asp:ListItem>15</asp:ListItem><asp:ListItem>16</asp:ListItem><asp:ListItem>17</asp:ListItem><asp:ListItem>18</asp:ListItem><asp:ListItem>19</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>21</asp:ListItem><asp:ListItem>22</asp:ListItem><asp:ListItem>23</asp:ListItem><asp:ListItem>24</asp:ListItem><asp:ListItem>25</asp:ListItem><asp:ListItem>26</asp:ListItem><asp:ListItem>27</asp:ListItem><asp:ListItem>28</asp:ListItem><asp:ListItem>29</asp:ListItem><asp:ListItem>30</asp:ListItem><asp:ListItem>31</asp:ListItem></asp:DropDownList> of the month<br />
    <asp:RadioButton ID="rbMonthDayOf" runat="server" GroupName="Monthly" Text="The" />
    <asp:DropDownList ID="cbWeekNumber" runat="server">
        <asp:ListItem>First</asp:ListItem><asp:ListItem>Second</asp:ListItem><asp:ListItem>Third</asp:ListItem><asp:ListItem>Fourth</asp:ListItem><asp:ListItem>Last</asp:ListItem>
    </asp:DropDownList>
    <asp:DropDownList ID="cbMonthWeekDayOf" runat="server">
        <asp:ListItem>Sunday</asp:ListItem><asp:ListItem>Monday</asp:ListItem><asp:ListItem>Tuesday</asp:ListItem><asp:ListItem>Wednesday</asp:ListItem><asp:ListItem>Thursday</asp:ListItem><asp:ListItem>Friday</asp:ListItem><asp:ListItem>Saturday</asp:ListItem>
    </asp:DropDownList> of the month
</asp:Panel>
<asp:Panel ID="PanelInterval" runat="server" Visible="false">
    Every <asp:TextBox ID="TextBoxIntervalValue" runat="server" Columns="4" Text="1" />
    <asp:DropDownList ID="DropDownListInterval" runat="server">
        <asp:ListItem Value="0" Text="Minutes" /><asp:ListItem Value="1" Text="Hours" /><asp:ListItem Value="2" Text="Days" /><asp:ListItem Value="3" Text="Weeks" />
    </asp:DropDownList>
    <asp:RangeValidator ID="RangeValidatorInterval" runat="server" ControlToValidate="TextBoxIntervalValue" Type="Integer" MinimumValue="1" MaximumValue="9999" Display="Dynamic" ErrorMessage="Enter 1 to 9999." />
    <asp:RequiredFieldValidator ID="RequiredFieldValidatorInterval" runat="server" ControlToValidate="TextBoxIntervalValue" Display="Dynamic" ErrorMessage="Enter the interval." /><br />
    Except between <asp:DropDownList ID="DropDownListTimeBetweenStart" runat="server" /> and <asp:DropDownList ID="DropDownListTimeBetweenEnd" runat="server" />
    and on
    <asp:CheckBoxList ID="CheckBoxListDays" runat="server" RepeatDirection="Horizontal">
        <asp:ListItem Value="1" Text="Monday" /><asp:ListItem Value="2" Text="Tuesday" /><asp:ListItem Value="4" Text="Wednesday" /><asp:ListItem Value="8" Text="Thursday" />
        <asp:ListItem Value="16" Text="Friday" /><asp:ListItem Value="32" Text="Saturday" /><asp:ListItem Value="64" Text="Sunday" />
    </asp:CheckBoxList>
</asp:Panel>
